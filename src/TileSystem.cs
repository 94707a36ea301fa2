/*
 * Serializable data holders: a TileSystem lists Worlds, each World holds its prefabs, and a Level
 * holds speed, spacing, colours, time and starting distance.
 */
using UnityEngine;

[System.Serializable]
public class TileSystem
{
    public GameObject iniTiles;
    public World[] Worlds;
}
[System.Serializable]
public class World
{
    public string WorldName;
    
    public GameObject Break1_2;
    public GameObject ColorC;
    public GameObject[] Obstacles;
}
[System.Serializable]
public class Level
{
    public float LevelSpeed;
    public float Space;
    public Color LevelColor;
    public float LevelTime_Sec;
    public Color BGColor;
    public int StartingDistance;
    public Color Effect3d;
}
