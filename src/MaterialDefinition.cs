/*
 * Describes, per material, which shader properties exist, split into regular and custom lists,
 * each with a type, name, shader ID and typed default value. Init fills name-to-ID and ID-to-index
 * maps, and every name or ID lookup depends on it; positions count Properties first and then
 * CustomProperties. MaterialPropertyDefinition can refresh its default from a live material and
 * blend two boxed values of its type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class MaterialDefinition {

	public enum MaterialPropertyType {
		Undefined,
		Float,
		Color,
		Vector,
		Texture,
		Matrix
	}

	/// <summary>
	/// One slot per type; Type picks the slot Get and Set use, while each typed getter reads its
	/// own slot whatever Type is.
	/// </summary>
	[Serializable]
	public class DefaultValue {

		[SerializeField]
		public MaterialPropertyType Type;

		[SerializeField]
		private float floatValue;
		[SerializeField]
		private Texture textureValue;

		/// <summary>
		/// A fresh Color default reads magenta, but Set(null) stores black.
		/// </summary>
		[SerializeField]
		private Color colorValue = Color.magenta;
		[SerializeField]
		private Vector4 vectorValue = Vector4.zero;
		[SerializeField]
		private Matrix4x4 matrixValue = Matrix4x4.identity;

		public DefaultValue(MaterialPropertyType type) {

			Type = type;
		}

		public float GetFloat() {

			return floatValue;
		}

		public Color GetColor() {

			return colorValue;
		}

		public Vector4 GetVector() {

			return vectorValue;
		}

		public Texture GetTexture() {

			return textureValue;
		}

		public Matrix4x4 GetMatrix() {

			return matrixValue;
		}

		public object Get() {

			switch (Type) {

				case MaterialPropertyType.Float:
					return floatValue;
				case MaterialPropertyType.Color:
					return colorValue;
				case MaterialPropertyType.Vector:
					return vectorValue;
				case MaterialPropertyType.Texture:
					return textureValue;
				case MaterialPropertyType.Matrix:
					return matrixValue;
			}

			return null;
		}

		/// <summary>
		/// value must be boxed as exactly the selected type: a boxed double or int sent to a Float
		/// slot throws InvalidCastException on unboxing. Null stores 0, black, zero, null or
		/// identity by type; Undefined ignores the call.
		/// </summary>
		public void Set(object value) {

			switch (Type) {

				case MaterialPropertyType.Float:
					floatValue = (value != null) ? (float)value : 0f;
					break;
				case MaterialPropertyType.Color:
					colorValue = (value != null) ? (Color)value : Color.black;
					break;
				case MaterialPropertyType.Vector:
					vectorValue = (value != null) ? (Vector4)value : Vector4.zero;
					break;
				case MaterialPropertyType.Texture:
					textureValue = (value != null) ? (Texture)value : null;
					break;
				case MaterialPropertyType.Matrix:
					matrixValue = (value != null) ? (Matrix4x4)value : Matrix4x4.identity;
					break;
			}
		}
	}

	[Serializable]
	public class MaterialPropertyDefinition {

		public MaterialPropertyType Type;

		public string Name = "";

		public int ID = -1;

		public bool Retrivable = true;

		public DefaultValue DefaultValue;

		public MaterialPropertyDefinition() {}

		public MaterialPropertyDefinition(MaterialPropertyType type, string name, object defaultValue = null, bool retrivable = true) {

			Type = type;
			Name = name;
			ID = Shader.PropertyToID(name);
			DefaultValue = new DefaultValue(type);
			DefaultValue.Set(defaultValue);
			Retrivable = retrivable;
		}

		/// <summary>
		/// Copies the material's current value into DefaultValue, so later resets use what the
		/// material held then; non-retrievable properties keep their configured default.
		/// </summary>
		public void RetriveValue(Material material) {

			if (Retrivable == false) return;

			switch (Type) {

				case MaterialPropertyType.Float:
					DefaultValue.Set(material.GetFloat(ID));
					break;
				case MaterialPropertyType.Color:
					DefaultValue.Set(material.GetColor(ID));
					break;
				case MaterialPropertyType.Vector:
					DefaultValue.Set(material.GetVector(ID));
					break;
				case MaterialPropertyType.Texture:
					DefaultValue.Set(material.GetTexture(ID));
					break;
				case MaterialPropertyType.Matrix:
					DefaultValue.Set(material.GetMatrix(ID));
					break;
			}
		}

		/// <summary>
		/// Both values must be boxed as Type's type. Matrices blend column by column: t = 0.5
		/// between identity and zero gives 0.5 on the diagonal. Textures can't blend and give v1
		/// for any t; Undefined gives null.
		/// </summary>
		public object Lerp(object v1, object v2, float t) {

			MaterialPropertyType type = Type;

			switch (type) {
				case MaterialPropertyType.Float:
					return Mathf.Lerp((float)v1, (float)v2, t);
				case MaterialPropertyType.Color:
					return Color.Lerp((Color)v1, (Color)v2, t);
				case MaterialPropertyType.Vector:
					return Vector4.Lerp((Vector4)v1, (Vector4)v2, t);
				case MaterialPropertyType.Texture:
					return v1;
				case MaterialPropertyType.Matrix:
					Matrix4x4 result = new Matrix4x4();
					Matrix4x4 v1m = (Matrix4x4)v1;
					Matrix4x4 v2m = (Matrix4x4)v2;
					result.SetColumn(0, Vector4.Lerp(v1m.GetColumn(0), v2m.GetColumn(0), t));
					result.SetColumn(1, Vector4.Lerp(v1m.GetColumn(1), v2m.GetColumn(1), t));
					result.SetColumn(2, Vector4.Lerp(v1m.GetColumn(2), v2m.GetColumn(2), t));
					result.SetColumn(3, Vector4.Lerp(v1m.GetColumn(3), v2m.GetColumn(3), t));
					return result;
			}

			return null;
		}
	}

	/// <summary>
	/// Retrivable is switched off here so RetriveValue never replaces a custom default.
	/// </summary>
	[Serializable]
	public class CustomMaterialPropertyDefinition : MaterialPropertyDefinition {

		public CustomMaterialPropertyDefinition() : base() {

			Retrivable = false;
		}
	}

	public int ID = -1;

	[SerializeField]
	protected List<MaterialPropertyDefinition> Properties = new List<MaterialPropertyDefinition>();
	[SerializeField]
	protected List<CustomMaterialPropertyDefinition> CustomProperties = new List<CustomMaterialPropertyDefinition>();

	[SerializeField]
	public Material Material;

	/// <summary>
	/// Filled only by InitDictionaries; until Init runs, name and ID lookups return -1 or null.
	/// </summary>
	protected Dictionary<string, int> nameToID = new Dictionary<string, int>();
	protected Dictionary<int, int> idToPropertyIndex = new Dictionary<int, int>();


	/// <summary>
	/// With 3 regular and 2 custom properties, index 4 is CustomProperties[1] and 5 or more gives
	/// null; a negative index throws from the list.
	/// </summary>
	public MaterialPropertyDefinition GetProperty(int index) {

		MaterialPropertyDefinition result = null;

		if (index < Properties.Count) {

			result = Properties[index];

		} else if (index < Properties.Count + CustomProperties.Count) {

			result = CustomProperties[index - Properties.Count];
		}

		return result;		
	}

	public int GetPropertiesCount() {

		return Properties.Count + CustomProperties.Count;
	}

	public void Init() {

		InitDictionaries();
	}

	/// <summary>
	/// Refreshes each ID from its name, then records positions in the order GetProperty(int) uses.
	/// Add throws on a repeated name or ID, and on a second call with any properties, since nothing
	/// clears the maps first.
	/// </summary>
	protected void InitDictionaries() {

		int count = 0;

		for (int i = 0; i < Properties.Count; i++) {

			MaterialPropertyDefinition property = Properties[i];
			property.ID = Shader.PropertyToID(property.Name);
			nameToID.Add(property.Name, property.ID);
			idToPropertyIndex.Add(property.ID, count);
			count++;
		}

		for (int i = 0; i < CustomProperties.Count; i++) {
			
			CustomMaterialPropertyDefinition property = CustomProperties[i];
			property.ID = Shader.PropertyToID(property.Name);
			nameToID.Add(property.Name, property.ID);
			idToPropertyIndex.Add(property.ID, count);
			count++;		
		}
	}

	public int GetPropertyIndex(string propertyName) {

		int result = -1;

		if (nameToID.ContainsKey(propertyName)) {

			result = GetPropertyIndex(nameToID[propertyName]);
		}

		return result;
	}

	public int GetPropertyIndex(int propertyID) {

		int result = -1;

		if (idToPropertyIndex.ContainsKey(propertyID)) {

			result = idToPropertyIndex[propertyID];
		}

		return result;
	}

	/// <summary>
	/// Unknown names give null.
	/// </summary>
	public MaterialPropertyDefinition GetProperty(string propertyName) {

		int propertyID = GetPropertyID(propertyName);

		if (propertyID != -1) {

			return GetProperty(idToPropertyIndex[propertyID]);
		}

		return null;
	}

	public int GetPropertyID(string propertyName) {

		if (nameToID.ContainsKey(propertyName)) {

			return nameToID[propertyName];
		}

		return -1;
	}

	/// <summary>
	/// Returns the stored list itself, so a caller's changes alter this definition.
	/// </summary>
	public List<CustomMaterialPropertyDefinition> GetCustomProperties() {

		return CustomProperties;
	}
}
