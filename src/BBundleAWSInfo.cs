/*
 * Serializable record of four AWS-related strings; the second constructor copies each field from
 * another instance, which must not be null.
 */
using UnityEngine;

[System.Serializable]
public class BBundleAWSInfo  {

	public string AWSName;
	
	public string AWSUrl;
	
	public string Bucket;
	
	public string FilePath;
	
	
	public BBundleAWSInfo()
	{
		
	}
	
	public BBundleAWSInfo( BBundleAWSInfo other)
	{
		AWSName = other.AWSName;
		AWSUrl = other.AWSUrl;
		Bucket = other.Bucket;
		FilePath = other.FilePath;
	}
}
