/*
 * Tracks hearts that refill one every 900 seconds up to a maximum, measured against an online
 * clock. rechargeDate marks when the current refill period began; elapsed seconds divided by 900
 * give the hearts earned, and the remainder carries into the next period. Spending, refills and
 * UpdateTime calls raise the static events with the current count and seconds left, and refills
 * are written back to DataSaver. SerializableEnergyManager stores the count and recharge date and
 * rebuilds a manager from them.
 */
using System;
using UnityEngine;
/// <summary>
/// This class is used to economy actions
/// It can spent or gain heart
/// </summary>
public class EnergyManager
{
    private int quantity;
    private const int rechargeTime = 900;//15 * 60;
    private DateTime rechargeDate;
    private bool _updateTime = false;
    private int maxQuantity;

    public delegate void EnergyEventHandler(int energy, int time);
    public static event EnergyEventHandler onEnergySpent;
    public static event EnergyEventHandler onEnergyGain;

    public EnergyManager()
    {
        quantity = 10;
    }
    public EnergyManager(int energy, int maxEnergy)
    {
        quantity = energy;
        maxQuantity = maxEnergy;
        rechargeDate = GlobalDateTime.GetOnlineDateTime();
    }
    public EnergyManager(SerializableDateTime time, int energy)
    {
        quantity = energy;
        // maxQuantity is left at 0 here, so nothing recharges until SetEnergy or
        // UpdateEnergyFromManager supplies a maximum.
        rechargeDate = time.ToDateTime();
    }

    public void SetRechargeDate(SerializableDateTime date)
    {
        rechargeDate = date.ToDateTime();
    }
    /// <summary>
    /// This function set a custom level of energy
    /// </summary>
    /// <param name="c">amount of energy</param>
    /// <param name="maxEnergy">maximum amount of energy, default -1 because can't be negative</param>
    public void SetEnergy(int c, int maxEnergy = -1)
    {
        // A drop is routed through WasteEnergyPoint so the spend event fires and a full store
        // starts its countdown; that check still sees the previous maximum, because maxQuantity is
        // updated afterwards.
        if (c < quantity)
        {
            WasteEnergyPoint(quantity - c);
        }
        quantity = c;
        // With the default of -1 the count is never below the maximum, so CheckForRecharges only
        // clears the countdown.
        maxQuantity = maxEnergy;
        CheckForRecharges();
    }
    /// <summary>
    /// This function wastes energy points
    /// </summary>
    /// <param name="amount"></param>
    public void WasteEnergyPoint(int amount)
    {
        // Spending from a full store restarts the refill period from now, so earlier idle time is
        // not counted.
        if (quantity == maxQuantity && maxQuantity != 0)
        {
            _updateTime = true;
            rechargeDate = GlobalDateTime.GetOnlineDateTime();
        }
        // An empty store is left untouched; otherwise the result is clamped at 0, e.g. 2 minus 5
        // gives 0.
        if (quantity > 0)
        {
            quantity -= amount;
            if (quantity < 0)
            {
                quantity = 0;
            }
            if (onEnergySpent != null)
            {
                onEnergySpent(quantity, GetTimeToRecharge());
            }
        }
    }
    public TimeSpan GetTimeToFullCharge()
    {
        // Adds the seconds left in the current period to 900 for each further heart after that
        // one; e.g. DataSaver at 3 of 5 hearts with 300 s left gives 300 + 900 = 1200 s.
        // Subtracting rechargeDate again leaves just that duration.
        DateTime toFullCharge = rechargeDate.AddSeconds(GetTimeToRecharge() + (rechargeTime * (DataSaver.instance.maxHearts - (DataSaver.instance.hearts + 1))));
        TimeSpan timeToFullCharge = toFullCharge - rechargeDate;
        return timeToFullCharge;
    }
    /// <summary>
    /// This function gains energy in Datasaver
    /// </summary>
    /// <param name="amount">amount of energy to gain</param>
    public void RechargeEnergy(int amount)
    {
        quantity += amount;
        if (quantity < maxQuantity)
        {
            _updateTime = true;
        }
        else
        {
            _updateTime = false;
        }
        rechargeDate = GlobalDateTime.GetOnlineDateTime();
        DataSaver.instance.hearts += amount;
        
        if (onEnergyGain != null)
        {
            onEnergyGain(quantity, GetTimeToRecharge());
        }
    }

    internal void UpdateEnergyFromManager()
    {
        SetEnergy((int)DataSaver.instance.hearts, (int)DataSaver.instance.maxHearts);
    }


    public void RechargeEnergyToMax()
    {
        if (quantity < maxQuantity)
        {
            quantity = maxQuantity;
            if (onEnergyGain != null)
            {
                onEnergyGain(quantity, GetTimeToRecharge());
            }
        }
    }

    public int GetEnergy()
    {
        return quantity;
    }
    public int GetTimeToRecharge()
    {
        if (quantity < maxQuantity)
        {
            // Goes negative once the period is overdue, which UpdateTime uses to trigger
            // CheckForRecharges.
            return rechargeTime - (int)GlobalDateTime.GetOnlineDateTime().Subtract(rechargeDate).TotalSeconds;
        }
        else
        {
            return rechargeTime;
        }
    }

    internal bool IsRecharging()
    {
        return _updateTime;
    }

    internal void PauseUpdate()
    {
        _updateTime = false;
    }

    internal void UpdateTime()
    {
        int timeToRecharge = GetTimeToRecharge();
        // Zero or less means at least 900 whole seconds have passed, so CheckForRecharges finds at
        // least one heart and does not call back here.
        if (timeToRecharge <= 0 && quantity < maxQuantity)
        {
            CheckForRecharges();
        }
        else
        {
            if (onEnergyGain != null)
            {
                onEnergyGain(quantity, timeToRecharge);
            }
        }
    }

    /// <summary>
    /// With a single argument C# picks this overload over the one with an optional parameter; it
    /// sets the count without recharging and reports a full period.
    /// </summary>
    internal void SetEnergy(int c)
    {
        quantity = c;
        if (onEnergyGain != null)
        {
            onEnergyGain(quantity, rechargeTime);
        }
    }
    ///internal for updateAgent
    internal void CheckForRecharges()
    {
        if (quantity < maxQuantity)
        {
            // Integer division gives the whole periods elapsed; e.g. 2000 s gives 2 hearts.
            int rechargedHearts = (int)GlobalDateTime.GetOnlineDateTime().Subtract(rechargeDate).TotalSeconds / rechargeTime;
            if (rechargedHearts > 0)
            {
                if (quantity + rechargedHearts >= maxQuantity)
                {
                    quantity = maxQuantity;
                    DataSaver.instance.hearts = DataSaver.instance.maxHearts;
                }
                else
                {
                    quantity += rechargedHearts;
                    DataSaver.instance.hearts = quantity;
                    // Sets rechargeDate to now minus the leftover so partial progress carries
                    // over: 2000 s leaves 200 s, split as 3 min 20 s, and the next heart is 700 s
                    // away.
                    int remain = (int)GlobalDateTime.GetOnlineDateTime().Subtract(rechargeDate).TotalSeconds % rechargeTime;
                    int remainMinutes = remain / 60;
                    remain -= remainMinutes * 60;
                    rechargeDate = rechargeDate.Add(GlobalDateTime.GetOnlineDateTime().Subtract(rechargeDate)).Subtract(new TimeSpan(0, remainMinutes, remain));
                }
                DataSaver.instance.SaveData();
                // When FacebookManager reports a logged-in user, the new count is also pushed
                // through DataBaseManager.
                if (FacebookManager.Instance.IsUserLogged())
                {
                    DataBaseManager.Instance.UpdateUserData(false);
                }
                if (onEnergyGain != null)
                {
                    onEnergyGain(quantity, GetTimeToRecharge());
                }
            }
            else
            {
                UpdateTime();
            }
            if (quantity < maxQuantity)
            {
                _updateTime = true;
            }
        }
        else
        {
            _updateTime = false;
            UpdateTime();
        }
    }

    internal SerializableDateTime GetRechargeDate()
    {
        return new SerializableDateTime(rechargeDate);
    }
}
/// <summary>
/// This class will be involved in firebase implementation
/// </summary>
[Serializable]
public class SerializableEnergyManager
{
    public SerializableDateTime date;
    public int energy;

    public SerializableEnergyManager(EnergyManager manager)
    {
        date = manager.GetRechargeDate();
        energy = manager.GetEnergy();
    }

    internal EnergyManager ToEnergyManager()
    {
        return new EnergyManager(date, energy);
    }
}
