/*
 * Static math helpers: lenient number parsing, component maxima, 2D cross products and angles,
 * signed 3D angles, greatest common divisor and line-plane intersection. Angles come from atan2 of
 * a cross term and a dot product, so the inputs need not be normalized.
 */
using UnityEngine;

public static class MathHelper {
	public const float TwoPi = Mathf.PI * 2.0f; // 0->2Pi
	public const float kRadToDeg = 180.0f / Mathf.PI;   // deg = kRadToDeg * rad
	public const float kDegToRad = 0.01745329f;   // rad = kDegToRad * deg



	/// <summary>
	/// Null, empty or unparsable text returns 0, so "abc" and "0" give the same result.
	/// </summary>
	public static float ToFloat(string text) {
		float value;
	
		if (!string.IsNullOrEmpty(text) && float.TryParse(text, out value )) {
			return value;
		}
		return 0.0f;
	}

	public static int ToInt32(string text) {
		int value;
		if (!string.IsNullOrEmpty(text) && int.TryParse(text, out value)) {
			return value;
		}
		return 0;
	}

	public static float LargestAxis(Vector2 v) {
		return Mathf.Max(v.x, v.y);
	}

	public static float LargestAxis(Vector3 v) {
		return Mathf.Max(v.x, Mathf.Max(v.y, v.z));
	}

	public static float LargestAxis(Vector4 v) {
		return Mathf.Max(v.x, Mathf.Max(v.y, Mathf.Max(v.z, v.w)));
	}

	public static float Vector2Cross(Vector2 v1, Vector2 v2) {
		return v1.x * v2.y - v1.y * v2.x;
	}

	/// <summary>
	/// Radians in (-π, π]. With unsigned set, negatives shift into [0, 2π), so -π/2 becomes 3π/2.
	/// </summary>
	public static float Vector2Angle(Vector2 v1, Vector2 v2, bool unsigned = false) {
		float angle = Mathf.Atan2(Vector2Cross(v1, v2), Vector2.Dot(v1, v2));
		if (unsigned && angle < 0) {
			angle += TwoPi;
		}
		return angle;
	}

	/// <summary>
	/// Result is in degrees; the sign comes from the y component of the cross product.
	/// </summary>
	public static float SignedAngle(Vector3 from, Vector3 to) {
		// angle in [0,180]
		float angle = Vector3.Dot(from, to);
		
		Vector3 cross = Vector3.Cross(from, to);
		float mag = cross.magnitude;
		
		// angle in [-179,180]
		if (cross.y < 0) {
			mag *= -1.0f;
		}
		
		return kRadToDeg * Mathf.Atan2(mag, angle);
	}

	/// <summary>
	/// Same as above, but the sign comes from the cross product's projection onto up.
	/// </summary>
	public static float SignedAngle(Vector3 from, Vector3 to, Vector3 up) {
		// angle in [0,180]
		float angle = Vector3.Dot(from, to);
		
		Vector3 cross = Vector3.Cross(from, to);
		float mag = cross.magnitude;

		float scale = Vector3.Dot(cross, up);
		if (scale < 0) {
			mag *= -1.0f;
		}
		
		return kRadToDeg * Mathf.Atan2(mag, angle);
	}

	/// <summary>
	/// Example: (-12, 18) becomes (18, 12), then (12, 6), then (6, 0), giving 6. (0, 0) returns 0.
	/// </summary>
	public static int GreatestCommonDivisor(int a, int b) {
		a = Mathf.Abs(a);
		b = Mathf.Abs(b);

		if (a < b) {
			int swap = a;
			a = b;
			b = swap;
		}

		return GreatestCommonDivisorRecursive(a, b);
	}

	private static int GreatestCommonDivisorRecursive(int a, int b) {
		return b == 0 ? a : GreatestCommonDivisorRecursive(b, (a % b));
	} 

	/// <summary>
	/// Uses the infinite line through both points. Returns false when the line is within 0.0001 of
	/// parallel. Example: point1 two units above an upward-facing plane and segment (0,-4,0) give
	/// d=-2 and normalDot=-4, so f=0.5, the midpoint.
	/// </summary>
	public static bool LinePlaneIntersection(Vector3 point1, Vector3 point2, Plane plane, out Vector3 intersection) {
		bool didIntersect = false;
		intersection = new Vector3();

		Vector3 segment = point2 - point1;
		float normalDot = Vector3.Dot(segment, plane.normal);
		if (Mathf.Abs(normalDot) > 0.0001f) // within a small epsilon
		{
			didIntersect = true;
			float d = -plane.GetDistanceToPoint(point1);
			float f = d / normalDot;
			intersection = point1 + segment * f;
		}

		return didIntersect;
	}
}
