/*
 * Holds the ordered list of sectors that makes up one stored route.
 */
using UnityEngine;
using System.Collections.Generic;

public class CachedPathV01 {

	
	public List<PathSectorV01> mPathSectorList;
	
	public CachedPathV01()
	{
		mPathSectorList = new List<PathSectorV01>();
	}
}
