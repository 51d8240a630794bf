/*
 * Sets the terrain's heightmap maximum LOD, pixel error and basemap distance from the active
 * quality level. Start applies them once. Because the component also runs in edit mode, Update
 * reapplies them in the editor every 100th frame so quality changes show there.
 */
using System;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class TerrainLODModifier : MonoBehaviour
{
    private int LODUpdateCounter = 0;

    public void Update()
    {
        if (Application.isEditor)
        {
            // Because of the post-increment, the first call (counter 0) applies, then the calls at
            // 100, 200 and so on.
            if ((LODUpdateCounter++ % 100) == 0)
            {
                setLOD();
            }
        }
    }

    public void Start()
    {
        setLOD();
    }

    public void setLOD()
    {
        var terrain = (Terrain) GetComponent(typeof(Terrain));
        // These defaults hold for any level not matched below. Lower levels raise the LOD and
        // pixel error and shorten the basemap distance; for example, Fastest uses 2, 300 and 800.
        int lod = 0;
        float maxError = 50;
        float distance = 2000;
        if (QualitySettings.currentLevel == QualityLevel.Fastest)
        {
            lod = 2;
            maxError = 300;
            distance = 800;
        }
        else if (QualitySettings.currentLevel == QualityLevel.Fast)
        {
            lod = 1;
            maxError = 200;
            distance = 900;
        }
        else if (QualitySettings.currentLevel == QualityLevel.Simple)
        {
            lod = 1;
            maxError = 150;
            distance = 1000;
        }
        else if (QualitySettings.currentLevel == QualityLevel.Good)
        {
            lod = 1;
            maxError = 100;
            distance = 1000;
        }
        else if (QualitySettings.currentLevel == QualityLevel.Beautiful)
        {
            maxError = 80;
            distance = 1200;
        }
        else if (QualitySettings.currentLevel == QualityLevel.Fantastic)
        {
            maxError = 60;
            distance = 1200;
        }
        terrain.heightmapMaximumLOD = lod;
        terrain.heightmapPixelError = maxError;
        terrain.basemapDistance = distance;
    }
}
