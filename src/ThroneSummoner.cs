/*
 * Serializable record pairing a summoner id with its model object and unlock flag.
 */
using UnityEngine;
[System.Serializable]
public class ThroneSummoner {
	public bool unlocked {get;set;}
	public GameObject modelObj;
    public int summonerId;
}
