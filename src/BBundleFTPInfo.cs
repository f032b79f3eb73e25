/*
 * Serializable class with no fields, only an empty public constructor.
 */
using UnityEngine;

[System.Serializable]
public class BBundleFTPInfo {


	public  BBundleFTPInfo ()
	{
	}
}
