/*
 * Debug panel that copies shot tuning fields, the ball's Rigidbody mass and drag, and the
 * goalkeeper level into values, shows them in input fields, and writes the edited text back. Each
 * index of values is tied to one setting, so values needs at least 15 entries and the panel rows
 * must follow the same order.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestingScript : MonoBehaviour {

    public Shoot shootScript;
    public GoalKeeperLevel gk;

    public float[] values;
    private int currValue;

    /// <summary>
    /// Runs each time the panel is enabled, so the fields start from the live settings.
    /// </summary>
    private void OnEnable()
    {
        GetDefaults();
        ShowValues();
    }

    void GetDefaults()
    {
        values[0] = shootScript._ballControlLimit;
        values[1] = shootScript.minDistance;
        values[2] = shootScript.factorUp;
        values[3] = shootScript.factorDown;
        values[4] = shootScript.factorLeftRight;
        values[5] = shootScript.factorLeftRightMultiply;
        values[6] = shootScript._speedMin;
        values[7] = shootScript._speedMax;
        values[8] = shootScript._distanceMinZ;
        values[9] = shootScript._distanceMaxZ;
        values[10] = shootScript._distanceMinX;
        values[11] = shootScript._distanceMaxX;
        values[12] = shootScript.GetComponent<Rigidbody>().mass;
        values[13] = shootScript.GetComponent<Rigidbody>().drag;
        values[14] = gk._level;
    }

    void ShowValues()
    {
        for (int child = 0; child < values.Length; child++)
        {
            // Child 1 of this object holds one row per value, and child 1 of each row carries the
            // InputField.
            transform.GetChild(1).GetChild(child).GetChild(1).GetComponent<InputField>().text = values[child].ToString();
        }
    }

    public void UpdateValues()
    {
        for (int child = 0; child < values.Length; child++)
        {
            // float.Parse throws on empty or non-numeric text, which stops ApplyValues before any
            // setting is written.
            values[child] = float.Parse(transform.GetChild(1).GetChild(child).GetChild(1).GetComponent<InputField>().text);
        }
    }

    public void ApplyValues()
    {
        UpdateValues();
        shootScript._ballControlLimit = values[0];
        shootScript.minDistance = values[1];
        shootScript.factorUp = values[2];
        shootScript.factorDown = values[3];
        shootScript.factorLeftRight = values[4];
        shootScript.factorLeftRightMultiply = values[5];
        shootScript._speedMin = values[6];
        shootScript._speedMax = values[7];
        shootScript._distanceMinZ = values[8];
        shootScript._distanceMaxZ = values[9];
        shootScript._distanceMinX = values[10];
        shootScript._distanceMaxX = values[11];
        shootScript.GetComponent<Rigidbody>().mass = values[12];
        shootScript.GetComponent<Rigidbody>().drag = values[13];
        // The cast truncates, so 2.7 becomes level 2.
        gk.setLevel((int)values[14]);
        
    }
}
