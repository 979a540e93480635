using UnityEngine;
using UnityEngine.UI;

public class Exclamation4 : MonoBehaviour
{

    public Exclamation4()
    {
    }

    // Use this for initialization
    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
   
}
