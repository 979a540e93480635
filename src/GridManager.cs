/*
 * Builds a 9 by 6 grid of tiles over a 7.2 by 2.4 area, marks a few random tiles blue or red, and
 * links tiles to grid requirements by type. Awake clones the first child as the tile template,
 * then picks distinct tile indices; from level 10 on, picks may not touch each other. SetLevelReq
 * later gives each matching tile its requirement and keeps the GRID_ANY one in gridAny for
 * forwarding.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridManager : MonoBehaviour {
    const float PorteriaMediaAnchura = 3.6f; // Escalado a la mitad del ancho de la porteria SÓLO EN X
    const float PorteriaMediaAltura = 1.2f;

    const int numFilas = 6;
    const int numColumnas = 9;
    GridChecker[] tiles;
    public static GridLevelRequirement gridAny = null;
    private void Awake() {
        // Puts the grid's top-left corner at x -3.6, height 2.4.
        transform.position = new Vector3(-PorteriaMediaAnchura, 2 * PorteriaMediaAltura, 0);
        GameObject ficha = transform.GetChild(0).gameObject;
        // Tile size is 7.2/9 = 0.8 by 2.4/6 = 0.4, set on the template before cloning so every
        // clone copies it.
        ficha.transform.localScale = new Vector3(2 * PorteriaMediaAnchura / numColumnas, 2 * PorteriaMediaAltura / numFilas, 1);
        for (int i = 0; i < numColumnas; i++) {
            for (int j = 0; j < numFilas; j++) {
                // Cell (0,0) is the template itself. With the template as the only child, clones
                // are appended column by column, so child index = column * numFilas + row; for
                // example, column 1 row 2 is child 8.
                if (i == 0 && j == 0) {
                    continue;
                }
                Transform casilla = Object.Instantiate(ficha, transform).transform;
                // Steps by tile size, so column 2 row 3 sits 1.6 right of and 1.2 below the
                // corner.
                casilla.position = transform.position + new Vector3(casilla.localScale.x * i, -casilla.localScale.y * j, 0);
            }
        }
        // Random.Range with ints excludes the maximum, giving 2 or 3 tiles of each colour.
        int blueCount = Random.Range(2, 4);
        int redCount = Random.Range(2, 4);
        if (GameObject.Find("ChallengeSettings").GetComponent<ChallengeLevelSettings>().levelNumber == 10) {
            blueCount = redCount = 3;
        }
        if (GameObject.Find("ChallengeSettings").GetComponent<ChallengeLevelSettings>().levelNumber == 19) {
            blueCount = redCount = 5;
        }
        List<int> setRandom = new List<int>();
        for (int i = 0; i < (blueCount + redCount); i++) {

            int nextP;
            if (GameObject.Find("ChallengeSettings").GetComponent<ChallengeLevelSettings>().levelNumber < 10) {
                do {
                    nextP = Random.Range(0, numColumnas * numFilas);
                } while (setRandom.Contains(nextP));
            } else {
                do {
                    nextP = Random.Range(0, numColumnas * numFilas);
                } while (setRandom.Contains(nextP) || CheckIfAdjacent(setRandom, nextP));
            }
            setRandom.Add(nextP);
            RequirementTypeIdentifier rti = transform.GetChild(nextP).GetComponentInChildren<RequirementTypeIdentifier>();
            // The first blueCount picks become blue and the rest red.
            if (i < blueCount) {
                rti.type = ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_BLUE;
            } else {
                rti.type = ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_RED;
            }

        }
        tiles = GetComponentsInChildren<GridChecker>();
    }

    public void SetLevelReq(GridLevelRequirement req) {
        if (req.GetType() == ChallengeLevelSetter.REQUIREMENT_TYPE.GRID_ANY) {
            gridAny = req;
        }
        foreach (GridChecker tile in tiles) {
            if (req.GetType() == tile.GetReqType()) {
                tile.SetLevelReq(req);
            }
        }
    }

    public void RestartRequirement() {
        foreach (GridChecker tile in tiles) {
            tile.RestartRequirement();
        }
    }

    /// <summary>
    /// Reads n % numFilas as the row and n / numFilas as the column. Returns true when n shares a
    /// row with a pick one column away, or a column with a pick one row away; for example, 7
    /// touches 13 and 8 but not diagonal 14.
    /// </summary>
    private bool CheckIfAdjacent(List<int> v, int n) {
        for (int i = 0; i < v.Count; i++) {
            if ((n % numFilas) == (v[i] % numFilas)) {
                if (((v[i] / numFilas) - (n / numFilas))>=-1 && ((v[i] / numFilas) - (n / numFilas))<=1) {
                    return true;
                }
            } else {
                if ((v[i] % numFilas) - (n % numFilas) >= -1 && (v[i] % numFilas) - (n % numFilas) <= 1 && n / numFilas == v[i] / numFilas) {
                    return true;
                }
            }

        }
        return false;
    }
}
