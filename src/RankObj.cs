/*
 * Serializable record pairing a name with an integer score.
 */
using System;

[Serializable]
public class RankObj{
    public RankObj()
	{
    }
	public string name{get;set;}
	public int score{get;set;}
}
