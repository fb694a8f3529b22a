/*
 * Lets the .NET formatters serialize UnityEngine.Matrix4x4 once registered with a
 * SurrogateSelector for that type. GetObjectData stores the sixteen elements as floats named m00
 * through m33, row index first, and SetObjectData reads the same names back, so the two lists must
 * stay in step.
 */
using UnityEngine;
using System.Runtime.Serialization;

sealed class Matrix4x4SerializationSurrogate : ISerializationSurrogate {

	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) {

		Matrix4x4 value = (Matrix4x4)obj;
		info.AddValue("m00", value.m00);
		info.AddValue("m01", value.m01);
		info.AddValue("m02", value.m02);
		info.AddValue("m03", value.m03);
		info.AddValue("m10", value.m10);
		info.AddValue("m11", value.m11);
		info.AddValue("m12", value.m12);
		info.AddValue("m13", value.m13);
		info.AddValue("m20", value.m20);
		info.AddValue("m21", value.m21);
		info.AddValue("m22", value.m22);
		info.AddValue("m23", value.m23);
		info.AddValue("m30", value.m30);
		info.AddValue("m31", value.m31);
		info.AddValue("m32", value.m32);
		info.AddValue("m33", value.m33);
	}

	/// <summary>
	/// Matrix4x4 is a struct, so the cast yields a copy; the filled copy is boxed and returned, and
	/// the formatter uses that returned object in place of obj. A missing name makes GetValue throw
	/// SerializationException.
	/// </summary>
	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {

		Matrix4x4 m = (Matrix4x4)obj;
		m.m00 = (float)info.GetValue("m00", typeof(float));
		m.m01 = (float)info.GetValue("m01", typeof(float));
		m.m02 = (float)info.GetValue("m02", typeof(float));
		m.m03 = (float)info.GetValue("m03", typeof(float));
		m.m10 = (float)info.GetValue("m10", typeof(float));
		m.m11 = (float)info.GetValue("m11", typeof(float));
		m.m12 = (float)info.GetValue("m12", typeof(float));
		m.m13 = (float)info.GetValue("m13", typeof(float));
		m.m20 = (float)info.GetValue("m20", typeof(float));
		m.m21 = (float)info.GetValue("m21", typeof(float));
		m.m22 = (float)info.GetValue("m22", typeof(float));
		m.m23 = (float)info.GetValue("m23", typeof(float));
		m.m30 = (float)info.GetValue("m30", typeof(float));
		m.m31 = (float)info.GetValue("m31", typeof(float));
		m.m32 = (float)info.GetValue("m32", typeof(float));
		m.m33 = (float)info.GetValue("m33", typeof(float));
		obj = m;
		return obj; 
	}
}
