// Compares numbers, vectors and tuples of numbers within a tolerance.
public class Near : IEqualityComparer<object> {
	readonly float tolerance;

	public Near(float tolerance) {
		this.tolerance = tolerance;
	}

	/// <summary>
	/// Tuples are compared element by element through this same method, so vectors or numbers
	/// inside them also get the tolerance.
	/// </summary>
	public new bool Equals(object a, object b) {
		if (a is System.Runtime.CompilerServices.ITuple t && b is System.Runtime.CompilerServices.ITuple u) {
			return Enumerable.Range(0, t.Length).All(i => Equals(t[i], u[i]));
		}
		if (a is Vector3 v && b is Vector3 w) {
			return Vector3.Distance(v, w) <= tolerance;
		}
		return System.Math.Abs(System.Convert.ToSingle(a) - System.Convert.ToSingle(b)) <= tolerance;
	}

	/// <summary>
	/// A constant hash leaves every decision to Equals.
	/// </summary>
	public int GetHashCode(object o) {
		return 0;
	}
}
