/*
 * In box take-down mode, hides the listed objects, moves Tomove far off to x = -333 and
 * repositions Tomove2 if it is assigned; in any other mode it deactivates every direct child of
 * this object instead.
 */
using UnityEngine;

public class BoxMain : MonoBehaviour
{

    public GameObject[] ToDesactivate;
    public GameObject Tomove;
    public GameObject Tomove2;

    private void Start()
    {
        if(LevelManager.LevelGameMode == LevelManager.GameMode.BoxTakeDown)
        {
            for (int i = 0; i < ToDesactivate.Length; i++)
            {
                ToDesactivate[i].SetActive(false);

            }
            Tomove.transform.position = new Vector3(-333, 0, 0);
            if(Tomove2 != null)
            {
                Tomove2.transform.localPosition = new Vector3(0, -6.367555f, -58.900002f);
            }
           
        }
        else
        {
            foreach (Transform item in transform)
            {
                item.gameObject.SetActive(false);
            }
        }
       
    }
}
