/*
 * Shared helpers: a coroutine that fades a material color one channel at a time, and a
 * serialization binder that resolves types against the running assembly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class LIB {
	
	public static IEnumerator TRANSITION_MATERIAL_COLOR_OVERTIME (
		Material colorMaterial, 
		string colorProperty, 
		Color destinationColor, 
		Color transitionDuration, 
		float delayDuration
	) {
		Color currentColor = colorMaterial.GetColor(colorProperty);
		// Holds the per-channel distance to travel. A channel already at its destination gets
		// duration 0, so the loop below never touches it.
		float[] colorDiffs = new float[4];
		for (int ci = 0; ci < 4; ci++) {
			colorDiffs[ci] = destinationColor[ci] - currentColor[ci];
			if (colorDiffs[ci] == 0) {
				transitionDuration[ci] = 0;
			}
		}
		yield return new WaitForSeconds(delayDuration);
		while (transitionDuration[0] > 0 || transitionDuration[1] > 0 || transitionDuration[2] > 0 || transitionDuration[3] > 0) {
			for (int ci = 0; ci < 4; ci++) {
				if (transitionDuration[ci] <= 0 || currentColor[ci] == destinationColor[ci])	continue;
				// Each frame adds deltaTime/duration of the full difference. A 0.5 difference over
				// 2 s with 0.5 s frames moves 0.125 per step and arrives in four steps.
				currentColor[ci] += (Time.deltaTime / transitionDuration[ci]) * colorDiffs[ci];
				// An overshoot in the direction of travel is clamped to the destination and that
				// channel's duration is zeroed. The while loop ends once all four durations are
				// zero.
				if ((colorDiffs[ci] <= 0 && currentColor[ci] <= destinationColor[ci]) || (colorDiffs[ci] >= 0 && currentColor[ci] >= destinationColor[ci])) {
					currentColor[ci] = destinationColor[ci];
					transitionDuration[ci] = 0;
				}
			}
			colorMaterial.SetColor(colorProperty, currentColor);
			yield return true;
		}
	}
	
}

public sealed class VersionDeserializationBinder : System.Runtime.Serialization.SerializationBinder { 
    public override System.Type BindToType( string assemblyName, string typeName ){ 
       if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ){ 
          System.Type typeToDeserialize = null; 

          // The incoming assembly name is replaced, so a type name binds to the same name in the
          // executing assembly; Type.GetType gives null if it is absent there.
          assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName; 

          // The following line of code returns the type. 
          typeToDeserialize = System.Type.GetType( System.String.Format( "{0}, {1}", typeName, assemblyName ) ); 

          return typeToDeserialize; 
       } 

       return null; 
    } 
}
