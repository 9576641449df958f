/*
 * Saves and restores every path region, with its sectors and sector links, in one binary file.
 * WRITE_NAV_MESH writes a short region count, then for each region its bounds, sampling
 * resolution, group-ID value and sectors with their same-region link indices. Links to sectors in
 * other regions are collected during that pass and written last as four shorts each. READ_NAV_MESH
 * reads in the same order and registers each region through region_ManagerV01.ADD_REGION. Only
 * after all regions are present does it resolve the cross-region links.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RTree;
using System.IO;

using Debug = System.Diagnostics.Debug;

public class NavMesh_FileIO_V01 
{
	// ---  VARIABLES  --------------------------------------------------------------------------------------
	
	private const string FILE_NAME = @"C:\Users\Public\Games\blaze\pathRegions.bin";
	/// <summary>
	/// Filled while regions are written and emptied at the start of each write, so a second save
	/// does not repeat earlier links.
	/// </summary>
	private List <short[]> mInterRegionSectorConnections = new List <short[]>();
	
	// --- METHODS  **************************************************************************************
	
	public NavMesh_FileIO_V01 ()
	{
	}
	
	public void WRITE_NAV_MESH ()
	{
		using (FileStream fs = new FileStream(FILE_NAME, FileMode.Create)) 
		{
            using(BinaryWriter bWriter = new BinaryWriter(fs))
			{
				mInterRegionSectorConnections.Clear ();
				// Store nr of Regions
				bWriter.Write ((short)path_ManagerV01.mPathRegions.Count);
				foreach (KeyValuePair<short, pathRegionV01> kvp in path_ManagerV01.mPathRegions)
				{
					WRITE_REGION_DATA(kvp.Value, bWriter);
				}
				WRITE_INTERREGION_PORTALS (bWriter);
			}
		}
	}
	
	public void WRITE_REGION_DATA (pathRegionV01 region, BinaryWriter bWriter)
	{
		bWriter.Write (region.mMin.x);	bWriter.Write (region.mMin.y); bWriter.Write (region.mMin.z);
		bWriter.Write (region.mMax.x);	bWriter.Write (region.mMax.y); bWriter.Write (region.mMax.z);
		bWriter.Write (region.mSlopeSamplingRes);
		// mConnectedSectorGroupIDs is a ushort, so two bytes are written, matching ReadUInt16 on
		// load.
		bWriter.Write (region.mConnectedSectorGroupIDs);
		bWriter.Write ((short)region.mRegionSectorList2.Count);
		foreach (KeyValuePair<short, PathSectorV01> kvp in region.mRegionSectorList2)
		{
			PathSectorV01 sector = kvp.Value;
			bWriter.Write (sector.mMin.x);	bWriter.Write (sector.mMin.y); bWriter.Write (sector.mMin.z);
			bWriter.Write (sector.mMax.x);	bWriter.Write (sector.mMax.y); bWriter.Write (sector.mMax.z);
			bWriter.Write (sector.mConnectedGroupID);
			
			// This pre-count and the loop below use the same same-region test, so the count the
			// reader gets equals the number of indices that follow.
			short sectorSectorIntraRegionConnectionsCount=0;
			foreach (PathSectorV01 connectedSector in sector.mSectorList)
				if (connectedSector.mRegion == sector.mRegion)	sectorSectorIntraRegionConnectionsCount ++;
			bWriter.Write (sectorSectorIntraRegionConnectionsCount);
			
			foreach (PathSectorV01 connectedSector in sector.mSectorList)
			{
				if (connectedSector.mRegion != sector.mRegion)		// Inter-Region Connection found
				{
					// Each link from another region is stored once per direction it appears in,
					// and the reader adds that one direction for each entry.
					mInterRegionSectorConnections.Add (new short[4] { (short)sector.mRegion.mIndex , (short)sector.mIndex , (short)connectedSector.mRegion.mIndex , (short)connectedSector.mIndex });
				}else
				{				// Intra-Region Connection
					// Sectors are written in dictionary order with no key, and the reader gives
					// each one its read position as its key. These stored mIndex values therefore
					// resolve correctly only when each sector's mIndex equals its position in that
					// order.
					bWriter.Write (connectedSector.mIndex);
				}
			}
		}
	}

	// Store Inter-Region links
	// Store match in format: [0]reg1ID [1]sector1ID [2]reg2ID [3]sector2ID
	public void WRITE_INTERREGION_PORTALS (BinaryWriter bWriter)
	{
		bWriter.Write ((short)mInterRegionSectorConnections.Count);
		foreach (short [] ids in mInterRegionSectorConnections)
		{
			for (int ii=0; ii<4; ii ++)
				bWriter.Write (ids[ii]);
		}
	}

	public void READ_NAV_MESH ()
	{
		// Regions are cleared before the file is opened, so if opening or reading throws, the
		// manager is left empty or partly filled.
		path_ManagerV01.mPathRegions.Clear ();
		using (FileStream fs = new FileStream(FILE_NAME, FileMode.Open, FileAccess.Read)) 
		{
			using(BinaryReader bReader = new BinaryReader(fs))
			{
				short nrOfRegions = bReader.ReadInt16 ();
				
				for (short ii=0; ii<nrOfRegions; ii ++)
				{
					region_ManagerV01.ADD_REGION (READ_REGION(bReader));
				}
				READ_INTERREGION_PORTALS (bReader);
			}
		}
	}
	public pathRegionV01 READ_REGION (BinaryReader bReader)
	{
		// Create and populate basic region data
		pathRegionV01 region = new pathRegionV01 ( new Vector3 ( bReader.ReadSingle (), bReader.ReadSingle (), bReader.ReadSingle () ), new Vector3 ( bReader.ReadSingle (), bReader.ReadSingle (), bReader.ReadSingle () ), bReader.ReadSingle() );
		region.mConnectedSectorGroupIDs = bReader.ReadUInt16 ();
		
		// Create each sector in region
		short regionSectorsCount = bReader.ReadInt16 ();
		// Connections are kept as raw indices until all sectors exist, because an index may point
		// at a sector not yet read.
		short[][] sectorSectorConnections = new short[(int)regionSectorsCount][];
		for (short je=0; je<regionSectorsCount; je++)
		{
			PathSectorV01 sector = new PathSectorV01(region, je, new Vector3 ( bReader.ReadSingle (), bReader.ReadSingle (), bReader.ReadSingle () ), new Vector3 ( bReader.ReadSingle (), bReader.ReadSingle (), bReader.ReadSingle () ), bReader.ReadUInt16 () );
			region.mRegionSectorList2.Add (je, sector);
			region.mSectorOctree.AddSector (sector);
			
			// Create list of connected Sectors for each sector
			short sectorconnectionsCount = bReader.ReadInt16 ();
			sectorSectorConnections [je] = new short [(int)sectorconnectionsCount];
			for (short jje=0; jje<sectorconnectionsCount; jje++)
			{
				sectorSectorConnections [je][jje] = bReader.ReadInt16 ();
			}
		}
		
		// Connect each sector to those connected to said sector
		for (short jee=0; jee<regionSectorsCount; jee++)
		{
			for (short jje=0; jje<sectorSectorConnections[jee].Length; jje++)
			{
				// Each stored index is resolved to its sector object; an index with no matching
				// key throws.
				region.mRegionSectorList2[jee].mSectorList.Add (region.mRegionSectorList2[sectorSectorConnections[jee][jje]]);
			}
		}
		return region;
	}
	
	// Retrieve Inter-Region links
	public void READ_INTERREGION_PORTALS (BinaryReader bReader)
	{
		short interRegionSectorConnectionsLength = bReader.ReadInt16 ();
		pathRegionV01 reg1, reg2;
		PathSectorV01 sect1, sect2;
		short reg1ID = -1, reg2ID = -1, sect1ID = -1, sect2ID = -1;
		for (short je=0; je< interRegionSectorConnectionsLength; je ++ )
		{
			reg1ID = bReader.ReadInt16 ();
			sect1ID = bReader.ReadInt16 ();
			reg2ID = bReader.ReadInt16 ();
			sect2ID = bReader.ReadInt16 ();	
			// Region IDs are looked up as keys in path_ManagerV01.mPathRegions, so ADD_REGION must
			// have stored each region under the index it was saved with.
			reg1 = path_ManagerV01.mPathRegions[reg1ID];
			reg2 = path_ManagerV01.mPathRegions[reg2ID];
			sect1 = reg1.mRegionSectorList2[sect1ID];
			sect2 = reg2.mRegionSectorList2[sect2ID];
			sect1.mSectorList.Add ( sect2 );
		}
	}
}
