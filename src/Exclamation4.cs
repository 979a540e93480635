using UnityEngine;
using UnityEngine.UI;

public class Exclamation4 : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
   
}
