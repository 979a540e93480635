using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens, switches and closes the bottom window. Codes 1 to 4 select a content slot, and code 5
/// closes the window.
/// </summary>
public class CallBotWindow : MonoBehaviour
{

    public GameObject BotWindow;
    public Text title;
    public Transform[] Content;
    public Sprite[] icons;
    public int ActualContetnt;
    public bool WindowOn;
    Vector3 missionContentStartPos;
    public Image iconImage;
    private void Start()
    {
        if (DataSaver.instance.missionReqs[DataSaver.instance.currMission] <= DataSaver.instance.currMissionCounter)
        {
            // Invokes the third child's button so its listeners run, as a click would.
            transform.GetChild(2).GetComponent<Button>().onClick.Invoke();
        }
        // Stored so that the missions list can be reset to its starting position each time code 2
        // is sent.
        missionContentStartPos = Content[2].transform.GetChild(0).localPosition;
    }

    //Estas funcionesson usadas en la pantalla principal principalmente para abrir la info de misiones , viajes y estadisticas en la pantalla principal o en algun lugar de la pantalla si es necesario
    //este script esta en la pantalla principal y archiva el 1,2,3 o 4 para decirle a la ventan que tipo de informacion cargar
    public void CallMe(int ClickedContent)
    {
        //aqui recibe el numero que corresponde al tipo de boton que se presiono

        if (ClickedContent > 0 && ClickedContent < 5)
        {
            // icons must hold at least five entries, because codes up to 4 index it.
            iconImage.sprite = icons[ClickedContent];
        }

        if (ClickedContent == 1)
        {
            title.text = Localization.GetString(DataSaver.instance.GameLanguage, "Title.Travels");
        }
        if (ClickedContent == 2)
        {
            title.text = Localization.GetString(DataSaver.instance.GameLanguage, "Title.Missions");
        }
        if (ClickedContent == 3)
        {
            title.text = Localization.GetString(DataSaver.instance.GameLanguage, "Title.Statistics");
        }


        //Esto observa si la ventana esta en cierre .... no lo conviene
        if (!WindowOn)
        {
            //aqui envia ese numero para activar la animacion de apertura de la ventana , dejarla activa y decirle a la ventana cual chicken se debe cargar
            BotWindow.GetComponent<Animation>().Play();
            // StopIt cancels a pending disable from BotWindowScript.Close that is still waiting
            // out its animation.
            BotWindow.GetComponent<BotWindowScript>().StopIt();
            BotWindow.SetActive(true);
            // The guard skips codes with no content slot, such as 5.
            if (ClickedContent < Content.Length)
            {
                Content[ClickedContent].gameObject.SetActive(true);
            }
            WindowOn = true;
            ActualContetnt = ClickedContent;
        }
        else if (ActualContetnt != ClickedContent && ClickedContent < 5)//si el boton que se apreta es diferente al que se abrio la ventana no la va a cerrar, lo que va a hacer es decirle que cierre el actual contenido y abra el que se apreta
        {
            // Switching content leaves the window open. Only the content slots change.
            BotWindow.SetActive(true);
            //aqui le pide cerrar el contenido activo que tiene almacenado en un int
            Content[ActualContetnt].gameObject.SetActive(false);
            //aqui le da la orden de abrir el contenido clckeado
            Content[ClickedContent].gameObject.SetActive(true);
            //aqui se guarda en la memoria de esta copia de esta ventana el numero del contenido actual para saber cual cerrar despues
            ActualContetnt = ClickedContent;
        }
        else if (ActualContetnt == ClickedContent && ClickedContent < 5)// si el boton es uno que podria abrir cualquier cosa y si es igual al contenido que esta dentro de la ventana la cierra
        {
            Content[ClickedContent].gameObject.SetActive(false);
            BotWindow.SetActive(false);
            //aqui le dice que esta ventana esta cerrada
            WindowOn = false;
        }

        //Esto es una orden directa para cerrar la ventana actual
        if (ClickedContent == 5 && WindowOn)
        {
            // Content needs at least four entries, and this loop touches indices 0 to 3 only. The
            // window object itself stays active here, and BotWindowScript.Close disables it after
            // its animation.
            for (int i = 0; i <= 3; i++)
            {
                Content[i].gameObject.SetActive(false);
            }
            WindowOn = false;
        }
        if (ClickedContent == 2)
        {
            Content[2].transform.GetChild(0).localPosition = missionContentStartPos;
        }

    }
}
