using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/*IMPORTANTISIMOOOOOOO!!!
 * 
 * aqui va la logica de cada ventana, son 3; misiones, viajes, estadisticas.
 *  
 * ESTA ES LA COSA QUE SE ACTIVA EN EL BOTON DONDE ESTAN LOS ICONOS
 * con la funcion para darle la orden de que ventana cargar a callbotwindows.cs
 * 
 * */
public class BotWindowScript : MonoBehaviour
{

    public Sprite[] Icons;
    public GameObject[] Items;

    public Text Title;

    public Button[] butts;

    public Image Icon;

    bool canDisable;

    public CallBotWindow callin;

    /// <summary>
    /// The item index sets the title: 0 is Travels, 1 is Missions, 2 is Statistics. Items and Icons
    /// must line up by index. If several items are active, the last one wins.
    /// </summary>
    public void OnEnable()
    {
        string language = DataSaver.instance.GameLanguage;
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i].activeInHierarchy)
            {
                Icon.sprite = Icons[i];
                if (i == 0)
                {
                    Title.text = Localization.GetString(language, "Title.Travels");
                }
                if (i == 1)
                {
                    Title.text = Localization.GetString(language, "Title.Missions");

                }
                if (i == 2)
                {
                    Title.text = Localization.GetString(language, "Title.Statistics");

                }
                Debug.Log(i);
            }
        }
    }

    public void closeWindow()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Close());
        }
    }

    public IEnumerator Close()
    {
        // Code 5 tells CallBotWindow to hide all content and clear WindowOn.
        callin.CallMe(5);
        // StopIt can clear this during the 0.8 s out animation if the window is reopened. In that
        // case the reopened window is not switched off.
        canDisable = true;
        GetComponent<Animation>().Play("BotWindowOut");
        yield return new WaitForSeconds(0.8f);
        if (canDisable)
        {
            gameObject.SetActive(false);
        }

        for (int i = 0; i < butts.Length; i++)
        {
            butts[i].interactable = true;
        }
    }

    public void StopIt()
    {
        canDisable = false;
    }
}
