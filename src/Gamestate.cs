/*
 * Holds the level and waypoint names kept between sessions. XmlSerializer, which FILE uses, reads
 * and writes the public fields through the parameterless constructor; the ISerializable
 * constructor and GetObjectData serve formatter-based serialization, both using the same two keys.
 */
using UnityEngine;
using System.Runtime.Serialization;


[System.Serializable]
public class Gamestate : ISerializable 
{
	
	//++PUBLIC
	public string mCurrentLevelName;
	
	public string mCurrentWaypointName;
	
	//==========================
	// CONSTRUCTORS
	//
	
	public Gamestate()
	{

	}


	//===========================
	// DESERIALIZATION -  READING
	//
	public Gamestate(SerializationInfo info, StreamingContext ctxt)
	{

		mCurrentLevelName			= (string)		info.GetValue("mCurrentLevelName", typeof(string));
		mCurrentWaypointName		= (string)		info.GetValue("mCurrentWaypointName", typeof(string));


	}
	
	//===========================
	// SERIALIZATION - WRITING
	//
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
	
		info.AddValue("mCurrentLevelName"			, mCurrentLevelName);
		info.AddValue("mCurrentWaypointName"		, mCurrentWaypointName);
		
		
	}
	
}
