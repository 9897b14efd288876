using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Synchronous variant of TrackSegmentSpanwerBase. It has no delays and no space checks, and it
/// returns the instances instead of adding them to the segment.
/// </summary>
public static class ImmediateSpawner
{
    private const float ALPHA_MARGIN = 0.1f;

    //---------------------Nuevos trackSegmentSpawners para cada track 
    public static List<PoolManaged> SpanwWithSpawner(
        TrackSegment trackSegment,
        int surfaceLoftIndex,
        TrackSegmentSpawnerData spawnerData
        )
    {
        List<PoolManaged> returnList = new List<PoolManaged>();

        //------ calculamos la pista donde aparecera el primer elemento
        float masterLane = (int)(spawnerData.masterLane) < 2 ? ((int)(spawnerData.masterLane) * 1.25f) : ((Mathf.Round(UnityEngine.Random.Range(-1f, 1f))) * 1.25f);

        //------------Control de espejo, para sincronizar la posicion de todos los objetos spawneados
        float flip = 1;

        // Mirroring sets the sign of every lane offset. On curves it puts the dangerous side on
        // the inside or outside.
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
            // On straight segments, alternation by spawn count overrides the curve rule, so
            // consecutive spawns mirror each other.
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
            if (laneSpawnData.prefab != null)
            {
                // The delay is passed along but SpawnOnLane never waits on it here.
                returnList.AddRange(SpawnOnLane(trackSegment, surfaceLoftIndex, laneSpawnData, trackSegment.spawnedObjectsList, masterLane, flip, laneSpawnData.delay));
            }
        }

        // The counter is updated after spawning, so the first spawn uses the even, unflipped case.
        ++spawnerData.timesSpawned;

        return returnList;
    }



    //-------------------- Generador de elementos que ocupara una cantidad especifica de lineas de la via.
    public static List<PoolManaged> SpawnOnLane(
        TrackSegment trackSegment,
        int surfaceLoftIndex,
        TrackSegmentSpawnerData.LaneSpawnData laneSpawnData,
        List<PoolManaged> spawnedObjectsList,
        float masterLane,
        float flip,
        float delay)
    {

        //------------- Iinicializamos una lista 
        List<PoolManaged> returnList = new List<PoolManaged>();

        //----el script que controla el area de spawn pool manage ya que el prefab trae default
        SpawnData spawnData = laneSpawnData.prefab.GetComponent<SpawnData>();


        //-------------------- obtenemos el porcentaje de la posicion la via sobre la curva + el gap inicial
        //-------------------- gap::::: es el offset inicial de la alpha de la via, para ver a partir de donde se desea generar
        //------------- lo que quiere decir que si es 0.2 la rampa iniciral, empezara a mitad de la rampa, o pasando la rampa.
        float alpha = laneSpawnData.start + laneSpawnData.gapOffset * (1 / trackSegment.GetLength(0));

        //-----------referencia al prefab.
        string poolName;
        GameObject prefab;

        for (int i = 0; i < laneSpawnData.count; ++i)
        {
            //-------valores iniciales de la prefab and pool---------- funcional
            poolName = laneSpawnData.prefab.GetComponent<PoolManaged>().poolName;
            prefab = laneSpawnData.prefab;



            //-------- funcionalidad de spawneo alternados... en algunos objetos pueden generar
            //-------- problemas de animaciones y demas.
            if (spawnData != null)
            {
                // The first-item and last-item checks both run. With count 1, the last-item
                // alternate wins.
                if (laneSpawnData.alternatePrefabForFirstInstance &&
                    spawnData.alternatePrefabForFirstItemInStream != null &&
                    i == 0)
                {
                    poolName = spawnData.alternatePrefabForFirstItemInStream.GetComponent<PoolManaged>().poolName;
                    prefab = spawnData.alternatePrefabForFirstItemInStream;
                }

                //------- Funcionalidad spawneo de ultimo despues de los anteriores alternados, solo si hay mas de un
                //-------- objeto a spawnear... puede regresar a primero spawneado
                if (laneSpawnData.alternatePrefabForLastInstance &&
                    spawnData.alternatePrefabForLastItemInStream != null &&
                    i == laneSpawnData.count - 1)
                {
                    poolName = spawnData.alternatePrefabForLastItemInStream.GetComponent<PoolManaged>().poolName;
                    prefab = spawnData.alternatePrefabForLastItemInStream;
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
                // Items from laneSwitchStartsAt onward ramp toward laneSwitchOffset over
                // transitionLength+1 steps. For example, with length 1: 0, 0.5, 1, 1 and so on,
                // each times 1.25.
                var lt = Mathf.Lerp(0, 1, (float)(l - laneSpawnData.laneSwitchStartsAt) / (float)(laneSpawnData.laneSwichTransitionLength + 1));
                laneSwitchOffsets[l] = Mathf.Lerp(0, laneSpawnData.laneSwitchOffset, lt) * 1.25f;
            }


            // Items past 0.95 of the segment are skipped, but alpha still advances.
            if (alpha >= 0 && alpha <= 0.95f)
            {
                //-------generamos la instancia del prefab cada vez


                // heightCurveAlpha runs from 0 to (count-1)/count. It never reaches 1.
                returnList.Add(SpawnInstance(prefab, poolName, trackSegment, surfaceLoftIndex, laneSpawnData, alpha, (lane + laneSwitchOffsets[i]) * flip, i / (float)(laneSpawnData.count)));
            }

            alpha += laneSpawnData.gap * (1 / trackSegment.GetLength(0));
        }

        return returnList;
    }

    public static PoolManaged SpawnInstance(
        GameObject prefab,
        string poolName,
        TrackSegment trackSegment,
        int surfaceLoftIndex,
        TrackSegmentSpawnerData.LaneSpawnData laneSpawnData,
        float alpha,
        float lane,
        float heightCurveAlpha)
    {

        //pool creanting and take the components
        PoolManaged instance = PoolManager.Pools[poolName].Spawn(prefab);
        instance.cachedTransform.parent = trackSegment.cachedTransform;

        Vector3 newPosition = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        // Alpha is squeezed into 0.05..0.95, so objects never sit on the segment's ends.
        alpha = alpha * 0.9f + 0.05f;
        trackSegment.GetPositionAndRotation(surfaceLoftIndex, alpha, out newPosition, out rot);

        //Validamos el pool con la conexion del script en el prefab
        Vector3 offset = laneSpawnData.offset + new Vector3(0, (laneSpawnData.heightCurve.Evaluate(heightCurveAlpha) * laneSpawnData.heightCurveAmplitude), 0);


        
        float laneHeight = 0;
        // The lane index is the offset truncated plus one. This assumes lane offsets in -1..1 map
        // to 0..2. Offsets of 1.25 truncate to 1, giving index 2.
        trackSegment.GetLaneHeight((int)lane + 1, alpha, out laneHeight);
        SpawnData spawnData = instance.GetComponent<SpawnData>();
        if (spawnData)
        {
            offset += spawnData.offset;
            // A nonzero laneHeightOffset makes the object raise its own lane, so the sampled lane
            // height is dropped to avoid counting it twice.
            if (spawnData.laneHeightOffset != 0)
            {
                spawnData.laneHeightSegmentList = trackSegment.laneHeightSegments[(int)lane + 1];
                spawnData.laneHeightSegment = new LaneHeightSegment(alpha, spawnData.laneHeightOffsetLength, spawnData.laneHeightOffset);
                // The segment added here persists until RemoveLaneHeighSegmentFromTrack is called.
                // Reused pooled instances overwrite the reference.
                spawnData.laneHeightSegmentList.Add(spawnData.laneHeightSegment);
                laneHeight = 0;
            }
        }

        // The lane and height are offsets in the track's local frame at alpha, then transformed to
        // world space.
        newPosition = Matrix4x4.TRS(newPosition, rot, Vector3.one).MultiplyPoint3x4(new Vector3(lane, laneHeight, 0) + offset);

        //-------Establecemos la posicion y rotacion
        instance.cachedTransform.position = newPosition;
        instance.cachedTransform.rotation = rot;

        TrackLocationTracker trackLocationTracker = instance.GetComponent<TrackLocationTracker>();
        if (trackLocationTracker)
        {
            // The tracker is given the clamped lane, while the position uses the unclamped offset.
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


        return instance;
    }
}
