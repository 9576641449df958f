/*
 * Writes debug output: plain log lines, priority-filtered log lines, and a sector's top outline
 * drawn with a LineRenderer on a given object.
 */
using UnityEngine; 
 

 
using System.Diagnostics;

public static class BLAZEDU {

	public static void MSG ( string message ) {
		UnityEngine.Debug.Log( message + "\n" );
	}


	/// <summary>
	/// Priorities below DBG_MSG_MEDIUM return without logging, so the default NORMAL priority is
	/// always dropped.
	/// </summary>
	public static void MSG ( string message, string functionName, string prefix = "", float priority = BLAZECNST.DBG_MSG_NORMAL ) {		
		
		if ( priority < BLAZECNST.DBG_MSG_MEDIUM ) {
			return;
		}

		UnityEngine.Debug.Log( prefix +  message + " :: " + functionName + "()\n" );
	}


	public static void DRAW_SECTOR ( PathSectorV01 sector, GameObject sectorOutlineGameObject, Color color, float width = 0.5f, float insetDistance = 0f ) {
		
		LineRenderer lineRenderer = sectorOutlineGameObject.GetComponent<LineRenderer>();
		
		// The renderer and its additive material are created only on the first call; later calls
		// reuse them and only reset colour, width and points.
		if ( lineRenderer == null ) {
			lineRenderer = sectorOutlineGameObject.AddComponent<LineRenderer>();	
			lineRenderer.material = new Material(Shader.Find("Particles/Additive"));	
		}

		lineRenderer. SetColors ( color, color );       
        lineRenderer. SetWidth ( width, width );
        lineRenderer. SetVertexCount ( 5 );

		// Traces the top face at mMax.y by changing one coordinate per step, closing back at the
		// start corner, hence five vertices.
		Vector3 sectorPathPointFinal = sector.mMin;


		sectorPathPointFinal.y = sector.mMax.y;
		lineRenderer.SetPosition ( 0, sectorPathPointFinal );

		sectorPathPointFinal.x = sector.mMax.x;
		lineRenderer.SetPosition ( 1, sectorPathPointFinal );

		sectorPathPointFinal.z = sector.mMax.z;
		lineRenderer.SetPosition ( 2, sectorPathPointFinal );

		sectorPathPointFinal.x = sector.mMin.x;
		lineRenderer.SetPosition ( 3, sectorPathPointFinal );

		sectorPathPointFinal.z = sector.mMin.z;
		lineRenderer.SetPosition ( 4, sectorPathPointFinal );
	}




}
