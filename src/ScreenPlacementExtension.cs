/*
 * Moves a GameObject or Transform to a world point that appears at one of nine screen anchors.
 * Every public overload funnels into DoScreenPlacement, filling in Camera.main when no camera is
 * given and a zero offset when no pixel offset is given. The chosen anchor plus the pixel offset
 * gives a screen point, which the camera turns back into a world point at the target's current
 * depth.
 */
using UnityEngine;

	public static class ScreenPlacementExtension{
		
		public static void ScreenPlacement(this GameObject target, ScreenPosition position){
			// Camera.main is read at call time, so a scene without a main camera has no camera to
			// place against.
			DoScreenPlacement( target.transform, position, Vector2.zero, Camera.main);
		}
		
		public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera){
			DoScreenPlacement( target.transform, position, Vector2.zero, renderingCamera);
		}
		public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge){
			DoScreenPlacement( target.transform, position, pixelsFromEdge, Camera.main);
		}



		public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera){
			DoScreenPlacement( target.transform, position, pixelsFromEdge, renderingCamera);
		}

		
		public static void ScreenPlacement(this Transform target, ScreenPosition position){
			DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
		}
		
		public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera){
			DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
		}
		public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge){
			DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
		}
		public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera){
			DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
		}




		/// <summary>
		/// Offsets are measured inward from the named edge: x from the left edge for left anchors,
		/// subtracted from the right edge for right ones, and added rightwards from the centre for
		/// middle ones; y is subtracted from the top for upper anchors, added upwards from the
		/// bottom for lower ones, and subtracted downwards from the centre for the middle row.
		/// </summary>
		private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera){

			Vector3 newPosition = Vector3.zero; 

			// Equals target z minus camera z, e.g. camera at z -10 and target at z 0 gives 10,
			// which ScreenToWorldPoint uses as depth; this matches the camera's depth only when it
			// looks along the world z axis.
			float distanceFromCamera = -renderingCamera.transform.position.z + target.position.z;

			switch(position){
			case ScreenPosition.UpperLeft:
				newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceFromCamera));
				break;
			case ScreenPosition.UpperMiddle:
				// Screen.width / 2 is integer division, so a width of 801 puts the middle at 400.
				newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceFromCamera));
				break;
			case ScreenPosition.UpperRight:
				// Example: an 800x600 screen and offset (20,10) give screen point (780,590).
				newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceFromCamera));
				break;
			case ScreenPosition.Left:
				newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distanceFromCamera));
				break;
			case ScreenPosition.Middle:
				newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distanceFromCamera));
				break;
			case ScreenPosition.Right:
				newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width  - pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distanceFromCamera));
				break;
			case ScreenPosition.LowerLeft:
				newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, distanceFromCamera));
				break;
			case ScreenPosition.LowerMiddle:
				newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, pixelsFromEdge.y, distanceFromCamera));
				break;
			case ScreenPosition.LowerRight:
				newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, distanceFromCamera));
				break;
						
			}

			// A position value matching no case leaves newPosition at Vector3.zero, moving the
			// target to the world origin; on a Transform, target.transform is the target itself.
			target.transform.position = newPosition;
			
			
		} 
	}
