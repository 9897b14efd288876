using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TrackSegmentSpanwerBase : MonoBehaviour
{
    #region PUBLIC VARS

    private const float ALPHA_MARGIN = 0.1f;

    /// <summary>
    /// Static, so it is shared by all spawners. It enables one ItemSpawner substitution and resets
    /// after that one use.
    /// </summary>
    public static bool enableItemSpawn = false;

    #endregion

    #region PRIVATE VARS


    //---------------------Nuevos trackSegmentSpawners para cada track 
    public void SpanwWithSpawner(
        TrackSegment trackSegment,
        int surfaceLoftIndex,
        TrackSegmentSpawnerData spawnerData
        )
    {
        // This list is never filled or returned.
        List<PoolManaged> returnList = new List<PoolManaged>();

        if (spawnerData == null)
        {
            return;
        }

        //------ calculamos la pista donde aparecera el primer elemento
        float masterLane = (int)(spawnerData.masterLane) < 2 ? ((int)(spawnerData.masterLane) * 1.25f) : ((Mathf.Round(UnityEngine.Random.Range(-1f, 1f))) * 1.25f);

        //------------Control de espejo, para sincronizar la posicion de todos los objetos spawneados
        float flip = 1;

        if (spawnerData.mirror)
        {
            if (spawnerData.mostDangerousSide != EMostDangerousSide.None)
            {
                //----- Si el objeto spawneado es el mas peligroso del lado izquierdo, y lo generado es una curza
                //----- hacia la derecha, los objetos tambien se espejearan


                if ((spawnerData.mostDangerousSide == EMostDangerousSide.Left) && (trackSegment.roadType == ERoadType.CurveRight))
                {
                    flip = -1;
                }

                if ((spawnerData.mostDangerousSide == EMostDangerousSide.Right) && (trackSegment.roadType == ERoadType.CurveLeft))
                {
                    flip = -1;
                }
            }
            if (!trackSegment.nonStraight)
            {
                if ((spawnerData.timesSpawned % 2) == 1)
                {
                    flip = -1;
                }
                else
                {
                    flip = 1;
                }
            }
        }


        foreach (TrackSegmentSpawnerData.LaneSpawnData laneSpawnData in spawnerData.laneSpawnData)
        {
            // Lanes whose prefab lacks PoolManaged are skipped, because pool lookup needs its
            // poolName.
            if (laneSpawnData != null && laneSpawnData.prefab != null && laneSpawnData.prefab.GetComponent<PoolManaged>() != null)
            {
                // The lanes run as coroutines on this component. Disabling or destroying it stops
                // any spawns still pending.
                StartCoroutine(SpawnOnLane(trackSegment, surfaceLoftIndex, laneSpawnData, trackSegment.spawnedObjectsList, masterLane, flip, laneSpawnData.delay));
            }
        }

        ++spawnerData.timesSpawned;
    }

    private GameObject GetPoolManagedInstance(GameObject prefab)
    {
        string poolName = prefab.GetComponent<PoolManaged>().poolName;
        return PoolManager.Pools[poolName].Spawn(prefab).gameObject;
    }

    /// <summary>
    /// Always true, so the replacement paths below never trigger.
    /// </summary>
    private bool IsPrefabAvailable(string name)
    {
        return true;
    }

    /// <summary>
    /// Returns the first available replacement. If none is available, it falls back to the prefab
    /// itself.
    /// </summary>
    private GameObject GetPrefabReplacement(PrefabReplacement prefabReplacement)
    {
        for (int i = 0; i < prefabReplacement.replacements.Length; i++)
        {
            if (IsPrefabAvailable(prefabReplacement.replacements[i].name))
            {
                Debug.Log("Found replacement " + prefabReplacement.replacements[i].name);
                return prefabReplacement.replacements[i].gameObject;
            }
        }

        return prefabReplacement.gameObject;
    }

    /// <summary>
    /// Waits delay seconds once, then places count items along the lane. The segment may have been
    /// recycled during the waits.
    /// </summary>
    protected IEnumerator SpawnOnLane(
    TrackSegment trackSegment,
    int surfaceLoftIndex,
    TrackSegmentSpawnerData.LaneSpawnData laneSpawnData,
    List<PoolManaged> spawnedObjectsList,
    float masterLane,
    float flip,
    float delay)
    {
        if (laneSpawnData.prefab == null)
        {
            yield break;
        }

        //----el script que controla el area de spawn pool manage ya que el prefab trae default
        SpawnData spawnData = laneSpawnData.prefab.GetComponent<SpawnData>();

        // spawnData is read before the wait, so it reflects the original prefab and not the
        // ItemSpawner or replacement chosen later.
        yield return new WaitForSeconds(delay);

        //-------------------- obtenemos el porcentaje de la posicion la via sobre la curva + el gap inicial
        //-------------------- gap::::: es el offset inicial de la alpha de la via, para ver a partir de donde se desea generar
        //------------- lo que quiere decir que si es 0.2 la rampa iniciral, empezara a mitad de la rampa, o pasando la rampa.
        float alpha = laneSpawnData.start + laneSpawnData.gapOffset * (1 / trackSegment.GetLength(0));

        for (int i = 0; i < laneSpawnData.count; ++i)
        {
            //-------------We need to create this variables to know on every spawned item ad give them the right properties   this 2 variables
            //-------------are common for every item in the list.
            string poolName = laneSpawnData.prefab.GetComponent<PoolManaged>().poolName;
            GameObject prefab = laneSpawnData.prefab;

            if (spawnData != null)
            {
                if (laneSpawnData.alternatePrefabForFirstInstance &&
                    spawnData.alternatePrefabForFirstItemInStream != null &&
                    i == 0)
                {
                    poolName = spawnData.alternatePrefabForFirstItemInStream.GetComponent<PoolManaged>().poolName;
                    prefab = spawnData.alternatePrefabForFirstItemInStream;
                }

                if (laneSpawnData.alternatePrefabForLastInstance &&
                    spawnData.alternatePrefabForLastItemInStream != null &&
                    i == laneSpawnData.count - 1)
                {
                    poolName = spawnData.alternatePrefabForLastItemInStream.GetComponent<PoolManaged>().poolName;
                    prefab = spawnData.alternatePrefabForLastItemInStream;
                }
            }
            // The placeholder is spawned only to ask its ItemSpawner for a choice, then despawned
            // at once. The flag is cleared only when a placeholder is used.
            if (enableItemSpawn)
            {
                if (prefab.GetComponent<ItemSpawner>() != null)
                {
                    GameObject placeHolderObject = GetPoolManagedInstance(prefab);

                    if (placeHolderObject.GetComponent<ItemSpawner>().itemsToSpawn.Count > 0)
                    {
                        prefab = placeHolderObject.GetComponent<ItemSpawner>().GetItemToSpawn().gameObject;
                        poolName = prefab.GetComponent<PoolManaged>().poolName;
                    }


                    placeHolderObject.GetComponent<PoolManaged>().Despawn();

                    enableItemSpawn = false;
                }
            }


            // This solves situations where special obstacles or other spawnables are not available in a given zone
            if (!IsPrefabAvailable(prefab.name))
            {
                PrefabReplacement prefabReplacement = prefab.GetComponent<PrefabReplacement>();
                if (prefabReplacement != null)
                {
                    prefab = GetPrefabReplacement(prefabReplacement);
                    poolName = prefab.GetComponent<PoolManaged>().poolName;
                }
            }
            // default position
            float lane = (int)(laneSpawnData.lane) < 2 ? ((int)(laneSpawnData.lane) * 1.25f) : ((Mathf.Round(UnityEngine.Random.Range(-1f, 1f))) * 1.25f);
            if (laneSpawnData.lane == ELane.Master)
            {
                lane = masterLane;
            }


            //-----funcion del cambio de carrill  
            float[] laneSwitchOffsets = new float[laneSpawnData.count];
            for (var l = laneSpawnData.laneSwitchStartsAt; l < laneSwitchOffsets.Length; l++)
            {
                var lt = Mathf.Lerp(0, 1, (float)(l - laneSpawnData.laneSwitchStartsAt) / (float)(laneSpawnData.laneSwichTransitionLength + 1));
                laneSwitchOffsets[l] = Mathf.Lerp(0, laneSpawnData.laneSwitchOffset, lt) * 1.25f;
            }


            if (alpha >= 0 && alpha <= 0.95f)
            {
                // gapDelay makes later items appear over time. Alpha for skipped items does not
                // wait.
                if (laneSpawnData.gapDelay > 0)
                {
                    yield return new WaitForSeconds(laneSpawnData.gapDelay);
                }

                //-------generamos la instancia del prefab cada vez
                if (prefab != null)
                {
                    if (IsPrefabAvailable(prefab.name))
                    {
                        SpawnInstance(prefab, poolName, trackSegment, surfaceLoftIndex, laneSpawnData, alpha, (lane + laneSwitchOffsets[i]) * flip, i / (float)(laneSpawnData.count));
                    }
                }
            }
            alpha += laneSpawnData.gap * (1 / trackSegment.GetLength(0));
        }
    }

    protected void SpawnInstance(
        GameObject prefab,
        string poolName,
        TrackSegment trackSegment,
        int surfaceLoftIndex,
        TrackSegmentSpawnerData.LaneSpawnData laneSpawnData,
        float alpha,
        float lane,
        float heightCurveAlpha)
    {
        PoolManaged instance = PoolManager.Pools[poolName].Spawn(prefab);
        if (instance == null)
        {
            return;
        }
        //pool creanting and take the components
        instance.cachedTransform.parent = trackSegment.cachedTransform;

        Vector3 newPosition = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        // The 0.05..0.95 remap is also what is given to the location tracker and the lane height
        // segment.
        alpha = alpha * 0.9f + 0.05f;
        trackSegment.GetPositionAndRotation(surfaceLoftIndex, alpha, out newPosition, out rot);

        //Validamos el pool con la conexion del script en el prefab
        Vector3 offset = laneSpawnData.offset + new Vector3(0, (laneSpawnData.heightCurve.Evaluate(heightCurveAlpha) * laneSpawnData.heightCurveAmplitude), 0);



        float laneHeight = 0;
        // This runs before the space check, so the lane height comes from the original lane even
        // if the lane changes below.
        trackSegment.GetLaneHeight((int)lane + 1, alpha, out laneHeight);
        SpawnData spawnData = instance.GetComponent<SpawnData>();
        if (spawnData)
        {
            offset += spawnData.offset;
            if (spawnData.laneHeightOffset != 0)
            {
                spawnData.laneHeightSegmentList = trackSegment.laneHeightSegments[(int)lane + 1];
                spawnData.laneHeightSegment = new LaneHeightSegment(alpha, spawnData.laneHeightOffsetLength, spawnData.laneHeightOffset);
                spawnData.laneHeightSegmentList.Add(spawnData.laneHeightSegment);
                laneHeight = 0;
            }
        }

        Matrix4x4 trackMatrix = Matrix4x4.TRS(newPosition, rot, Vector3.one);
        newPosition = trackMatrix.MultiplyPoint3x4(new Vector3(lane, laneHeight, 0) + offset);

        //-------Establecemos la posicion y rotacion

        TrackSpawnSpaceCheck spawnSpaceChecker = instance.GetComponent<TrackSpawnSpaceCheck>();
        if (spawnSpaceChecker != null)
        {

            //----- validamos el espacio donde se instanciara y los demas espacios disponibles
            if (!spawnSpaceChecker.CanSpawnAtPosition(newPosition, trackSegment))
            {
                // Fallback tries the left, middle and right lanes in order, each measured from the
                // track point. If none fits, the object stays in the right lane.
                lane = -1.25f;
                for (; lane < 2; lane += 1.25f)
                {

                    newPosition = trackMatrix.MultiplyPoint3x4(new Vector3(lane, laneHeight, 0) + offset);
                    if (spawnSpaceChecker.CanSpawnAtPosition(newPosition, trackSegment))
                    {
                        break;
                    }
                }
            }
        }
        instance.cachedTransform.position = newPosition;
        instance.cachedTransform.rotation = rot;

        TrackLocationTracker trackLocationTracker = instance.GetComponent<TrackLocationTracker>();
        if (trackLocationTracker)
        {
            trackLocationTracker.SetLocation(trackSegment, surfaceLoftIndex, alpha, Mathf.Clamp(lane, -1, 1));
        }
        if (laneSpawnData.animate)
        {
            Tweener[] tweeners = instance.GetComponentsInChildren<Tweener>();
            foreach (Tweener tweener in tweeners)
            {
                tweener.StartTween();
            }
        }

        // Every instance is tracked on the segment, even if no free lane was found.
        trackSegment.spawnedObjectsList.Add(instance);
        // For these named vehicles, the stunt target is the child named "Position". Find returns
        // null if that child is missing, and .transform would then throw.
        if ((instance.name).Contains("Jetta") || (instance.name).Contains("Vocho") || (instance.name).Contains("Pesero"))
        {
            trackSegment.spawnObjectsStuntTransforms.Add(instance.transform.Find("Position").transform);
        }
        else
        {
            trackSegment.spawnObjectsStuntTransforms.Add(instance.transform);
        }
    }

    #endregion

}
