/*
 * Stores two kinds of data under Application.persistentDataPath: the shared APP.mGamestate as XML,
 * and every public static field of STGS as a "[Settings]" header followed by one "Name=Value" line
 * per field. SAVE_SETTINGS and LOAD_SETTINGS both list the STGS fields by reflection and pair them
 * with file lines by position, so a settings file is only applied when it holds exactly one line
 * per field after the header. LOAD_GAME_STATE replaces APP.mGamestate with a new object rather
 * than filling in the existing one.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System;
using System.Reflection;


public class FILE {


	//++PRIVATE
	private static string mSavedSettingsFileName = "Settings.ini";

	//------------------------
	
	public const string GAMESTATE_FILENAME="Player_gamestate.save";
	
	/// <summary>
	/// FileMode.Create overwrites any earlier save, and any exception is only logged, so callers
	/// get no sign that saving failed.
	/// </summary>
	public static void SAVE_GAME_STATE() 
	{
		try
		{
			using Stream stream = File.Open(Application.persistentDataPath  + "/"+GAMESTATE_FILENAME, FileMode.Create);
			
			XmlSerializer xs = new XmlSerializer(typeof(Gamestate));
			
			xs.Serialize(stream, APP.mGamestate);
			
			stream.Close();

		}
		catch
		{	DU.MSGLOG(" !! GAMESTATE SAVE TO DISK - FAILED !!!", -100);
		}
		

	}
	
	//================
	
	public static bool LOAD_GAME_STATE() 
	{

		// With no file, APP.mGamestate is left as it was and false is returned; unlike saving,
		// errors while opening or deserializing are not caught here and reach the caller.
		if( File.Exists( Application.persistentDataPath + "/"+GAMESTATE_FILENAME) )
		{
			
			using Stream stream = File.Open(Application.persistentDataPath +  "/"+GAMESTATE_FILENAME, FileMode.Open);
			
			// With DTD processing prohibited and no resolver, the reader does not process document
			// type definitions or fetch external resources named in the file.
			XmlReaderSettings zReaderSettings = new XmlReaderSettings();
			zReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
			zReaderSettings.XmlResolver = null;
			
			XmlSerializer xs = new XmlSerializer(typeof(Gamestate));
			APP.mGamestate = (Gamestate)xs.Deserialize(XmlReader.Create(stream, zReaderSettings));
			
			stream.Close();


			return true;
		}
		else
			return false;
		
	}
	


	//========================
	// SETTINGS
	//========================

	public static bool SAVE_SETTINGS()
	{
		
		//========================
		// ASSEMBLE CLASS
		//========================
		
		System.Type zType = typeof(STGS);
		
		//========================
		// INI
		//========================
		
		string zFileName = Application.persistentDataPath + "/" + mSavedSettingsFileName;
		
		try
		{
		
			// Each value is written through its ToString, so a bool is stored as "True" or
			// "False", which is the exact text LOAD_SETTINGS tests for.
			FieldInfo[] zFields = zType.GetFields(BindingFlags.Static | BindingFlags.Public );
			
			using (System.IO.StreamWriter zFile= new System.IO.StreamWriter(zFileName))
			{
				zFile.WriteLine("[Settings]");
				
				foreach (FieldInfo Field in zFields)
				{
					zFile.WriteLine(Field.Name +"="+ Field.GetValue(null));
				}
			}
			
			return true;
		}
		catch
		{
			return false;
		}
		
	} //--//-FUNCTION
	

	//========================
	
	public static bool LOAD_SETTINGS() 
	{
		
		DU.MSG(">> LOAD_SETTINGS( ) ___");
		
		//========================
		// ASSEMBLE CLASS
		//========================
		
		System.Type zType = typeof(STGS);
		
		//========================
		// INI
		//========================

		string zFileName = Application.persistentDataPath + "/" + mSavedSettingsFileName;
		
		if( !File.Exists(zFileName) )
		{
			return false;
		}
		
		
		//===============
		try
		{
		
			FieldInfo[] zFields = zType.GetFields(BindingFlags.Static | BindingFlags.Public  );
			
			string[] zDataSourceLines = File.ReadAllLines(zFileName); //-MY FILE PATH
			
			// For example, three STGS fields need four lines; a three-line file returns false and
			// no field is changed.
			if(zDataSourceLines.Length-1 != zFields.Length)
			{
				return false;
			}
			
			int zFieldID = 1;
			
			foreach (FieldInfo Field in zFields)
			{
				// A line without '=' makes index 1 out of range, and the catch returns false, but
				// fields set before that line keep their new values.
				string[] zDataSourceLineSplit = zDataSourceLines[zFieldID].Split('=');
				
				// On a name mismatch the field keeps its current value, and the line is still used
				// up, so the following fields stay aligned by position.
				if(Field.Name == zDataSourceLineSplit[0])
				{
					
					if(Field.FieldType == typeof(string))
					{
						Field.SetValue(null, zDataSourceLineSplit[1]);
					}
					else if(Field.FieldType == typeof(bool))
					{
						// Any text other than exactly "True" sets the field to false.
						Field.SetValue(null, zDataSourceLineSplit[1] == "True");
					}
					else if(Field.FieldType == typeof(float))
					{
						Field.SetValue(null, float.Parse(zDataSourceLineSplit[1]));
					}
					else if(Field.FieldType == typeof(int))
					{
						Field.SetValue(null, int.Parse(zDataSourceLineSplit[1]));
					}
					else if(Field.FieldType == typeof(double))
					{
						Field.SetValue(null, double.Parse(zDataSourceLineSplit[1]));
					}
					
				}
				
				zFieldID ++;
			}
			
			return true;
		}
		catch
		{
			DU.MSGLOG(" !! ERROR LOADING SETTTINGS : " + zFileName, -10.0f);
			
			return false;
		}

	} //--//-FUNCTION

} //-FILE
