/*
 * In Awake, copies the current stage's grass texture and goalkeeper textures onto the shared
 * materials.
 */
using UnityEngine;

public class stageManager : MonoBehaviour
{
    public Material grassMaterial;
    public Material[] goalKeeperMaterial;

    [System.Serializable]
    public class Perstage
    {
        public Texture[] textures;
    }

    public Texture[] grassTex;
    public Perstage[] goalkeeperTex;


    void Awake()
    {
        int stageInt = 0;
        if (DataSaver.instance != null)
        {
            stageInt = DataSaver.instance.currentStage;
        }
        // Stage 2 and above reuse the stage 1 textures. Without a DataSaver, stage 0 is used.
        if (stageInt >= 2)
            stageInt = 1; //Only two stages on future

        for (int i = 0; i < goalKeeperMaterial.Length; i++)
        {
            // Material i takes texture i of the chosen stage, so each textures array needs at
            // least as many entries as goalKeeperMaterial.
            goalKeeperMaterial[i].mainTexture = goalkeeperTex[stageInt].textures[i];
        }

        grassMaterial.mainTexture = grassTex[stageInt];

    }

}
