/*
 * Places the spawner at a random preset position and, in box take-down mode, builds a stepped
 * pyramid of box prefabs, one row every 0.05 seconds, then turns the whole stack toward the main
 * camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxInstantiator : MonoBehaviour
{
    public int Boxes;
    public int heightCounter;
    public Vector3 [] positions;
    public Material SteelMaterial;
    public GameObject prefab;
   
    private void Start()
    {
        transform.position = positions[Random.Range(0, positions.Length)];
        if(LevelManager.LevelGameMode == LevelManager.GameMode.BoxTakeDown)
        {
            StartCoroutine(InstaAll());
        }
        
    }
    IEnumerator InstaAll()
    {
        for (int i = 0; i < Boxes; i++)
        {
            for (int b = 0; b < Boxes - i; b++)
            {
                // Row i holds Boxes - i boxes, is shifted half a box and raised 1.1 per row; with
                // Boxes = 4, row 0 sits at x offsets -2.2, -1.1, 0, 1.1 and row 1 at -1.65, -0.55,
                // 0.55.
                GameObject box = Instantiate(prefab, new Vector3(transform.position.x + (b - Boxes / 2 + (float)i / 2) * 1.1f, 0.6f + 1.1f * i, transform.position.z), Quaternion.identity);
                if(i == 0)
                {
                    // The bottom row becomes a heavy, flattened steel base tagged "Net", and
                    // flagging it as grounded keeps BoxScript from scoring it when it touches the
                    // ground.
                    box.GetComponent<Rigidbody>().mass = 99999;
                    box.GetComponent<BoxScript>().GroundObject = true;
                    box.GetComponent<MeshRenderer>().material = SteelMaterial;
                    box.transform.localScale= new Vector3(0.8f, 0.3f, 0.8f);
                    box.tag = "Net";
                }
                box.transform.SetParent(gameObject.transform);
               
            }
            yield return new WaitForSeconds(0.05f);
        }
        transform.LookAt(Camera.main.transform);
    }
}
