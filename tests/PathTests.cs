/*
 * Exercises the path finder in two ways: by booting the Navmesh and Units scenes and driving their
 * harness through messages, and by laying sectors by hand with Layout, which clears the path
 * manager's regions, cache and queue, registers the region and groups its sectors. Requests go
 * through REQUEST_PATH and, when queued, through PATHFIND; results are read from the statics
 * path_ManagerV01 keeps, from the point lists and from log text caught in mLog.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Path finding: the editor harness in "Navmesh", BlazeApp and the units in "Units", and the rules they rest on.
public class PathTests : Game
{
	/// <summary>
	/// The path whose existence is checked after WRITE_NAVMESH; it lies outside the test's data
	/// folder.
	/// </summary>
	const string NavMeshFile = @"C:\Users\Public\Games\blaze\pathRegions.bin";

	GameObject BuildNavmesh()
	{
		Boot("Navmesh");
		GameObject harness = Find("pathFind_DEV");
		// Reset builds the navmesh from the scene.
		harness.SendMessage("Reset");
		return harness;
	}

	/// <summary>
	/// Every sector of every region in one list, region by region in dictionary order.
	/// </summary>
	static List<PathSectorV01> Sectors() { return path_ManagerV01.mPathRegions.Values.SelectMany(r => r.mRegionSectorList2.Values).ToList(); }

	[Fact]
	public void ResetBuildsTheRegionIntoLinkedSectorGroups()
	{
		BuildNavmesh();
		Assert.Contains("<SECTOR COUNT: 4>", mLog.ToString());
		Assert.Contains("+++ NAV MESH - Creation Time:", mLog.ToString());
		List<PathSectorV01> sectors = Sectors();
		Assert.Equal(4, sectors.Count);
		// Low floor, ramp and high floor are one group; the floor beyond the gap is another.
		Assert.Equal(2, sectors.Select(s => s.mConnectedGroupID).Distinct().Count());
	}

	[Fact]
	public void SectorLinksAreMadeOncePerNeighbour()
	{
		BuildNavmesh();
		foreach (PathSectorV01 sector in Sectors())
			Assert.Equal(sector.mSectorList.Distinct().Count(), sector.mSectorList.Count);
		// The three linked sectors make two neighbouring pairs, each listed from both sides: 2 × 2
		// = 4 links, and none for the sector beyond the gap.
		Assert.Equal(4, Sectors().Sum(s => s.mSectorList.Count));
	}

	[Fact]
	public void AFractionalSamplingResolutionLinksTheSameSectors()
	{
		Boot("Navmesh");
		// The scene's low floor, ramp and high floor at a tenth of the size, sampled every 0.2.
		float angle = Mathf.Atan2(2f, 5f) * Mathf.Rad2Deg;
		LevelScenes.Box("Low", null, new Vector3(-5f, -0.1f, 0f), new Vector3(10f, 0.2f, 10f), Vector3.zero, "Default");
		LevelScenes.Box("Ramp", null, new Vector3(2.5f, 1f, 2.5f) - Quaternion.Euler(0f, 0f, angle) * Vector3.up * 0.1f, new Vector3(Mathf.Sqrt(29f), 0.2f, 5f), new Vector3(0f, 0f, angle), "Default");
		LevelScenes.Box("High", null, new Vector3(10f, 1.9f, 0f), new Vector3(10f, 0.2f, 10f), Vector3.zero, "Default");
		// The same layout at 0.2 resolution must still give three sectors with four links.
		NavMeshBuilder.BUILD_REGION(new pathRegionV01(new Vector3(-12.5f, -10f, -12.1f), new Vector3(35f, 20f, 33.2f), 0.2f), true);
		Assert.Equal(3, Sectors().Count);
		Assert.Equal(4, Sectors().Sum(s => s.mSectorList.Count));
	}

	[Fact]
	public void EditorTestsFindAPathBetweenTheMarkersAndLookUpSectors()
	{
		GameObject harness = BuildNavmesh();
		harness.SendMessage("CURRENT_MAIN_DEV_TEST_ACTION");
		List<Vector3> path = pathFindV01_DEV.mDEV_pathPointList;
		Assert.True(path.Count >= 2);
		// The point list runs from finish to start.
		Assert.Equal(Find("path_finish_marker").transform.position, path[0]);
		Assert.Equal(Find("path_start_marker").transform.position, path[path.Count - 1]);
		Assert.Contains(" --> RTreeSector[", mLog.ToString());
		Assert.Contains(" ooo> octreeSector[", mLog.ToString());
		Assert.Contains(" ... OCTREE.FindSector[", mLog.ToString());
	}

	[Fact]
	public void ARequestServedFromThePathCacheRunsBetweenTheSameMarkers()
	{
		GameObject harness = BuildNavmesh();
		harness.SendMessage("CURRENT_MAIN_DEV_TEST_ACTION");
		harness.SendMessage("CURRENT_MAIN_DEV_TEST_ACTION");
		List<Vector3> path = pathFindV01_DEV.mDEV_pathPointList;
		// The test checks only that the two ends are the markers, in either order.
		Vector3[] ends = { path[0], path[path.Count - 1] };
		Assert.Contains(Find("path_start_marker").transform.position, ends);
		Assert.Contains(Find("path_finish_marker").transform.position, ends);
	}

	[Fact]
	public void GizmosAndSectorOutlinesDrawWithTheirFlagsOn()
	{
		GameObject harness = BuildNavmesh();
		pathFindV01_DEV dev = harness.GetComponent<pathFindV01_DEV>();
		dev.showPathAreaNormals = true;
		dev.toggleSectorDisplay = true;
		harness.SendMessage("CURRENT_MAIN_DEV_TEST_ACTION");
		// Cleared first so only this draw call's gizmos are counted.
		Gizmos.Drawn.Clear();
		harness.SendMessage("OnDrawGizmos");
		Assert.True(Gizmos.Drawn.Count > 100);
		GameObject outline = new GameObject("outline");
		BLAZEDU.DRAW_SECTOR(Sectors()[0], outline, Color.green);
		LineRenderer line = outline.GetComponent<LineRenderer>();
		Assert.Equal(5, line.mPositions.Length);
		// The outline is closed: its fifth point repeats the first.
		Assert.Equal(line.mPositions[0], line.mPositions[4]);
		Assert.Equal(0, UnityEngine.Debug.ErrorCount);
	}

	[Fact]
	public void NavMeshFileReadsBackTheSameRegionsSectorsAndLinks()
	{
		Boot("Navmesh");
		// Two regions that meet at x = -1651, then linked, given portals and grouped before the
		// description is taken.
		NavMeshBuilder.BUILD_REGION(new pathRegionV01(new Vector3(-1875f, -400f, 1629f), new Vector3(-1651f, -100f, 2082f), 2f), true);
		NavMeshBuilder.BUILD_REGION(new pathRegionV01(new Vector3(-1651f, -400f, 1629f), new Vector3(-1400f, -100f, 2082f), 2f), true);
		region_ManagerV01.REGION_CONNECTION();
		region_ManagerV01.CREATE_INTERREGION_PORTALS();
		path_ManagerV01.mPathFinder.GET_CONNECTED_SECTOR_GROUPS();
		string before = Describe();
		// Region 1's sector 0 shows in the description, so the second region holds sectors.
		Assert.Contains("1:0", before);
		Find("pathFind_DEV").SendMessage("WRITE_NAVMESH");
		Assert.True(File.Exists(NavMeshFile));
		// After reading the file back the description must come out identical.
		new NavMesh_FileIO_V01().READ_NAV_MESH();
		Assert.Equal(before, Describe());
	}

	static string Describe()
	{
		// Each sector as region:index, its bounds, its group and its neighbours by region:index,
		// so equal strings mean equal sectors and links.
		return string.Join(" | ", Sectors().Select(s => s.mRegion.mIndex + ":" + s.mIndex + " " + s.mMin + s.mMax + " g" + s.mConnectedGroupID
			+ " -> " + string.Join(",", s.mSectorList.Select(n => n.mRegion.mIndex + ":" + n.mIndex))));
	}

	[Fact]
	public void UnitsReadTheNavMeshAndWalkToTheTargetAndFollowItWhenItMoves()
	{
		BuildNavmesh();
		Find("pathFind_DEV").SendMessage("WRITE_NAVMESH");
		Boot("Units");
		// Ten seconds at the fixed step; each unit must end within 15 units of the target.
		Frames(600);
		GameObject target = Find("Target");
		foreach (string unit in new[] { "Unit_0", "Unit_1", "Unit_2" })
			Assert.True(Vector3.Distance(Find(unit).transform.position, target.transform.position) < 15f, unit + " at " + Find(unit).transform.position);
		target.transform.position = new Vector3(-1820f, -299f, 1760f);
		Frames(600);
		foreach (string unit in new[] { "Unit_0", "Unit_1", "Unit_2" })
			Assert.True(Vector3.Distance(Find(unit).transform.position, target.transform.position) < 15f, unit + " at " + Find(unit).transform.position);
	}

	[Fact]
	public void AMissingNavMeshFileIsLogged()
	{
		Boot("Units");
		Frames(1);
		// Without a written mesh, the Units scene logs the missing file.
		Assert.Contains("FileNotFoundException", mLog.ToString());
	}

	[Fact]
	public void UnitsTurningLeftAndRightMoveAlike()
	{
		BuildNavmesh();
		Find("pathFind_DEV").SendMessage("WRITE_NAVMESH");
		Boot("Units");
		Find("Target").transform.position = new Vector3(-1800f, -299f, 1780f);
		Find("Unit_0").transform.position = new Vector3(-1830f, -299f, 1720f);
		Find("Unit_1").transform.position = new Vector3(-1770f, -299f, 1720f);
		Find("Unit_2").transform.position = new Vector3(-1800f, -299f, 1710f);
		Frames(90);
		// Unit_0 and Unit_1 start 30 either side of the target's x of -1800 at the same z, so
		// after 90 frames their offsets from -1800 must mirror and their z match.
		Vector3 right = Find("Unit_0").transform.position, left = Find("Unit_1").transform.position;
		Assert.Equal(-1800f - right.x, left.x + 1800f, 2);
		Assert.Equal(right.z, left.z, 2);
		// The unit straight behind the target, facing it, walks to it too.
		Assert.True(Find("Unit_2").transform.position.z > 1720f);
	}

	// Sectors laid by hand on a 10-unit grid: (x0, z0, x1, z1) in grid steps.
	static pathRegionV01 Layout(params int[][] rects)
	{
		// A 100 × 100 region spanning y -10 to 10, sampled every 2; grid steps are multiplied by
		// 10.
		pathRegionV01 region = new pathRegionV01(new Vector3(0f, -10f, 0f), new Vector3(100f, 10f, 100f), 2f);
		short index = 0;
		foreach (int[] r in rects)
		{
			PathSectorV01 sector = new PathSectorV01(region, index, new Vector3(r[0] * 10, -1, r[1] * 10), new Vector3(r[2] * 10, 1, r[3] * 10), 0);
			region.mRegionSectorList2.Add(index++, sector);
			region.mSectorOctree.AddSector(sector);
		}
		foreach (PathSectorV01 a in region.mRegionSectorList2.Values)
			foreach (PathSectorV01 b in region.mRegionSectorList2.Values)
			{
				// Two sectors are linked when an edge of one lies on an edge of the other and the
				// shared stretch is longer than zero, so sectors meeting only at a corner stay
				// apart. For (0,0,2,2) and (2,0,4,1): x 20 meets x 20, and z overlaps from 0 to
				// min(20,10) = 10 > 0, so they link.
				bool touchX = a.mMax.x == b.mMin.x || b.mMax.x == a.mMin.x, touchZ = a.mMax.z == b.mMin.z || b.mMax.z == a.mMin.z;
				bool overlapX = Mathf.Min(a.mMax.x, b.mMax.x) > Mathf.Max(a.mMin.x, b.mMin.x), overlapZ = Mathf.Min(a.mMax.z, b.mMax.z) > Mathf.Max(a.mMin.z, b.mMin.z);
				if (a != b && (touchX && overlapZ || touchZ && overlapX)) a.mSectorList.Add(b);
			}
		// The path manager's statics are cleared so only this region, with no cached paths or
		// queued requests, is searched.
		path_ManagerV01.mPathRegions.Clear();
		path_ManagerV01.mCachedPaths.Clear();
		path_ManagerV01.mPathFindObjectList.Clear();
		region_ManagerV01.ADD_REGION(region);
		path_ManagerV01.mPathFinder.GET_CONNECTED_SECTOR_GROUPS();
		return region;
	}

	static pathRegionV01 SevenSectors()
	{
		// Sectors 0 to 6 in order: 0 links to 1, 3 and 4; 2 to 1, 4 and 5; 4 to 3, 5 and 6; 1 to
		// 3; and 5 to 6.
		return Layout(new[] { 0, 0, 2, 2 }, new[] { 2, 0, 4, 1 }, new[] { 4, 0, 6, 4 }, new[] { 2, 1, 3, 2 }, new[] { 0, 2, 4, 6 }, new[] { 4, 4, 5, 5 }, new[] { 4, 5, 5, 6 });
	}

	[Fact]
	public void AStarTakesTheCheaperRouteAndCachesItBothWays()
	{
		pathRegionV01 region = SevenSectors();
		// Start in sector 2, finish in sector 0.
		PathFindObjectV01 request = new PathFindObjectV01(null, new Vector3(41.5f, 0f, 27.5f), new Vector3(14.5f, 0f, 10.5f), new List<Vector3>());
		// 1 comes with the request being queued, as the next line shows; 3 below comes with one
		// answered at once.
		Assert.Equal(1, request.REQUEST_PATH(request.mStart, request.mFinish, null, null));
		Assert.Single(path_ManagerV01.mPathFindObjectList);
		path_ManagerV01.mPathFinder.PATHFIND();
		Assert.Empty(path_ManagerV01.mPathFindObjectList);
		// The key is built from region and sector of each end; as checked below, swapping the ends
		// gives the same key.
		CachedPathV01 cached = path_ManagerV01.mCachedPaths[PUTIL.CACHED_PATH_KEY(0, 2, 0, 0)];
		// Finish first: through sector 3, not straight from 4 into 0.
		Assert.Equal(new short[] { 0, 3, 4, 2 }, cached.mPathSectorList.Select(s => s.mIndex).ToArray());
		Assert.True(request.mPathPointList.Count >= 2);
		Assert.Equal(PUTIL.CACHED_PATH_KEY(0, 2, 0, 0), PUTIL.CACHED_PATH_KEY(0, 0, 0, 2));
		PathFindObjectV01 back = new PathFindObjectV01(null, new Vector3(14.5f, 0f, 10.5f), new Vector3(41.5f, 0f, 27.5f), null);
		// The reverse trip is answered from the cached route at once.
		Assert.Equal(3, back.REQUEST_PATH(back.mStart, back.mFinish, null, null));
		Assert.Same(cached, back.mCachedPath);

		// From sector 6 down through 5 and 2, then round the corner into 1: the path crosses the portal into 1
		// at its inset end toward the turn.
		PathFindObjectV01 corner = new PathFindObjectV01(null, new Vector3(45f, 0f, 55f), new Vector3(25f, 0f, 5f), new List<Vector3>());
		// Start in sector 6, finish in sector 1.
		Assert.Equal(1, corner.REQUEST_PATH(corner.mStart, corner.mFinish, null, null));
		path_ManagerV01.mPathFinder.PATHFIND();
		// The portal from 2 into 1 lies on x = 40 between z 0 and 10; the point crosses it at z 6,
		// 4 in from the z 10 end.
		Assert.Equal(new Vector2(40f, 6f), new Vector2(corner.mPathPointList[1].x, corner.mPathPointList[1].z));

		// A queued request whose object has reached its destination is dropped; the next one starts where its
		// object is now.
		SevenSectors();
		GameObject arrived = new GameObject("arrived"), moved = new GameObject("moved");
		arrived.transform.position = new Vector3(25f, 0f, 5f);
		moved.transform.position = new Vector3(5f, 0f, 5f);
		PathFindObjectV01 first = new PathFindObjectV01(arrived.transform, arrived.transform.position, new Vector3(5f, 0f, 45f), new List<Vector3>());
		PathFindObjectV01 second = new PathFindObjectV01(moved.transform, moved.transform.position, new Vector3(45f, 0f, 55f), new List<Vector3>());
		Assert.Equal(1, first.REQUEST_PATH(first.mStart, first.mFinish, null, null));
		Assert.Equal(1, second.REQUEST_PATH(second.mStart, second.mFinish, null, null));
		arrived.transform.position = first.mFinish;
		moved.transform.position = new Vector3(25f, 0f, 5f);
		path_ManagerV01.mPathFinder.PATHFIND();
		// The dropped first request leaves the second to start from (25, 0, 5), in sector 1, to
		// (45, 0, 55) in sector 6, so a 1-to-6 route is cached.
		Assert.True(path_ManagerV01.mCachedPaths.ContainsKey(PUTIL.CACHED_PATH_KEY(0, 1, 0, 6)));
	}

	[Fact]
	public void RequestsResolvedAtOnceAreNotQueued()
	{
		// Three sectors in a row along x, and a fourth from x 80 to 100 that touches none.
		pathRegionV01 region = Layout(new[] { 0, 0, 2, 2 }, new[] { 2, 0, 4, 2 }, new[] { 4, 0, 6, 2 }, new[] { 8, 0, 10, 2 });
		PathSectorV01 first = region.mRegionSectorList2[0], far = region.mRegionSectorList2[2], island = region.mRegionSectorList2[3];
		PathFindObjectV01 request = new PathFindObjectV01(null, new Vector3(5f, 0f, 5f), new Vector3(15f, 0f, 15f), null);
		// Same sector.
		Assert.Equal(3, request.REQUEST_PATH(new Vector3(5f, 0f, 5f), new Vector3(15f, 0f, 15f), null, null));
		// The finish sector is set even though no route is needed.
		Assert.Same(first, request.mFinishSector);
		// Adjacent: a two-sector route is cached.
		Assert.Equal(3, request.REQUEST_PATH(new Vector3(5f, 0f, 5f), new Vector3(25f, 0f, 5f), null, null));
		Assert.Equal(2, request.mCachedPath.mPathSectorList.Count);
		// Another connection group: nothing to search.
		Assert.Equal(3, request.REQUEST_PATH(new Vector3(5f, 0f, 5f), new Vector3(85f, 0f, 5f), null, null));
		Assert.Null(request.mCachedPath);
		// A finish sector given that is not adjacent, with the point in a neighbour: searched, not cached as two sectors.
		Assert.Equal(1, request.REQUEST_PATH(new Vector3(5f, 0f, 5f), new Vector3(25f, 0f, 5f), first, far));
		Assert.False(path_ManagerV01.mCachedPaths.ContainsKey(PUTIL.CACHED_PATH_KEY(0, 0, 0, 2)));
		// Asked again, resolved at once this time: it leaves the queue.
		Assert.Contains(request, path_ManagerV01.mPathFindObjectList);
		Assert.Equal(3, request.REQUEST_PATH(new Vector3(5f, 0f, 5f), new Vector3(15f, 0f, 5f), null, null));
		Assert.Empty(path_ManagerV01.mPathFindObjectList);
		// The unreachable sector was never opened by a search.
		Assert.Null(island.mOpenListElement);
	}
}
