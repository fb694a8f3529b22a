/*
 * Wraps one renderer's material so properties can be read and written per renderer without
 * changing the shared asset. Reads come from a private copy if one exists and otherwise from the
 * definition's shared Material; the first write clones that Material and sets
 * RendererWrapper.RequiresUpdate so the owner can pick up the new material. Properties listed as
 * custom in the MaterialDefinition are also kept in memory here, and reads of them return that
 * stored value rather than the material's. SetMaterial or Init must run before any property call,
 * since every path goes through MaterialDefinition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MaterialWrapper {

	public RendererWrapper RendererWrapper;

	/// <summary>
	/// Keyed by shader property ID and filled in Init from the definition's custom list; Add throws
	/// if two custom entries share an ID.
	/// </summary>
	protected Dictionary<int, CustomMaterialProperty> customMaterialProperties = new Dictionary<int, CustomMaterialProperty>();

	public MaterialDefinition MaterialDefinition;

	public Material MaterialInstance;


	public MaterialWrapper(RendererWrapper rendererWrapper) {

		RendererWrapper = rendererWrapper;
	}

	/// <summary>
	/// When MaterialDefinitions.Instance returns null the wrapper keeps its previous definition and
	/// copy.
	/// </summary>
	public void SetMaterial(Material material) {

		MaterialDefinition materialDefinition = MaterialDefinitions.Instance.GetDefinition(material);

		if (materialDefinition != null) {
			
			Init(materialDefinition);	
		}
	}

	/// <summary>
	/// Rebuilds custom state for the new definition, then Reset destroys any copy made from the
	/// previous material.
	/// </summary>
	public void Init(MaterialDefinition materialDefinition) {

		MaterialDefinition = materialDefinition;

		customMaterialProperties.Clear();

		List<MaterialDefinition.CustomMaterialPropertyDefinition> customProperties = materialDefinition.GetCustomProperties();

		for (int i = 0; i < customProperties.Count; i++) {

			customMaterialProperties.Add(customProperties[i].ID, new CustomMaterialProperty(customProperties[i]));
		}

		ResetCustomProperties();

		Reset();
	}

	/// <summary>
	/// With no copy there is nothing to undo, since every setter creates one; otherwise the copy is
	/// destroyed, the renderer flagged and custom values returned to their defaults.
	/// </summary>
	public void Reset() {

		if (IsDefault == false) {

			if (MaterialInstance != null) {

				// DestroyImmediate frees the copy at once rather than at the end of the frame.
				UnityEngine.Object.DestroyImmediate(MaterialInstance, true);
				MaterialInstance = null;

				RendererWrapper.RequiresUpdate = true;
			}

			ResetCustomProperties();
		}
	}

	protected void ResetCustomProperties() {

		foreach (var customProperty in customMaterialProperties) {

			customProperty.Value.ResetToDefault();
		}
	}

	public void OnDestroy() {

		if (MaterialInstance != null) {

			UnityEngine.Object.DestroyImmediate(MaterialInstance, true);
			MaterialInstance = null;
		}
	}

	public bool IsDefault { get { return MaterialInstance == null; } }

	public Material GetCurrentMaterial() {

		if (MaterialInstance == null) return MaterialDefinition.Material;

		return MaterialInstance;
	}

	/// <summary>
	/// new Material(source) copies the source's current property values, so the copy starts
	/// identical and only written properties diverge.
	/// </summary>
	protected Material GetMaterialInstance() {

		if (MaterialInstance == null) {

			MaterialInstance = new Material(MaterialDefinition.Material);
			MaterialInstance.name += " (MW Instance)"; 

			RendererWrapper.RequiresUpdate = true;
		}

		return MaterialInstance;
	}

	/// <summary>
	/// An unknown name resolves to -1 and is passed on unchanged.
	/// </summary>
	public float GetFloat(string propertyName) {

		return GetFloat(MaterialDefinition.GetPropertyID(propertyName));
	}

	/// <summary>
	/// Custom IDs answer from the stored value, which Reset returns to the definition default; all
	/// other IDs read whichever material is current.
	/// </summary>
	public float GetFloat(int propertyID) {

		if (customMaterialProperties.ContainsKey(propertyID)) {

			return customMaterialProperties[propertyID].GetFloat();
		}

		return GetCurrentMaterial().GetFloat(propertyID);
	}

	public void SetFloat(string propertyName, float value) {

		SetFloat(MaterialDefinition.GetPropertyID(propertyName), value);
	}

	/// <summary>
	/// A custom value is stored and also written to the copy, so even custom writes create a copy
	/// and flag the renderer.
	/// </summary>
	public void SetFloat(int propertyID, float value) {

		if (customMaterialProperties.ContainsKey(propertyID)) {

			customMaterialProperties[propertyID].SetFloat(value);
		}

		GetMaterialInstance().SetFloat(propertyID, value);
	}

	public Color GetColor(string propertyName) {

		return GetColor(MaterialDefinition.GetPropertyID(propertyName));
	}

	public Color GetColor(int propertyID) {

		if (customMaterialProperties.ContainsKey(propertyID)) {

			return customMaterialProperties[propertyID].GetColor();
		}

		return GetCurrentMaterial().GetColor(propertyID);
	}

	public void SetColor(string propertyName, Color value) {

		SetColor(MaterialDefinition.GetPropertyID(propertyName), value);
	}

	public void SetColor(int propertyID, Color value) {

		if (customMaterialProperties.ContainsKey(propertyID)) {

			customMaterialProperties[propertyID].SetColor(value);
		}

		GetMaterialInstance().SetColor(propertyID, value);
	}

	public Vector4 GetVector(string propertyName) {

		return GetVector(MaterialDefinition.GetPropertyID(propertyName));
	}

	public Vector4 GetVector(int propertyID) {

		if (customMaterialProperties.ContainsKey(propertyID)) {

			return customMaterialProperties[propertyID].GetVector();
		}

		return GetCurrentMaterial().GetVector(propertyID);
	}

	public void SetVector(string propertyName, Vector4 value) {

		SetVector(MaterialDefinition.GetPropertyID(propertyName), value);
	}

	public void SetVector(int propertyID, Vector4 value) {

		if (customMaterialProperties.ContainsKey(propertyID)) {

			customMaterialProperties[propertyID].SetVector(value);
		}

		GetMaterialInstance().SetVector(propertyID, value);
	}

	/// <summary>
	/// Textures bypass the custom store: CustomMaterialProperty has no texture slot.
	/// </summary>
	public Texture GetTexture(string propertyName) {

		return GetCurrentMaterial().GetTexture(MaterialDefinition.GetPropertyID(propertyName));
	}

	public Texture GetTexture(int propertyID) {

		return GetCurrentMaterial().GetTexture(propertyID);
	}

	public void SetTexture(string propertyName, Texture value) {

		SetTexture(MaterialDefinition.GetPropertyID(propertyName), value);
	}

	public void SetTexture(int propertyID, Texture value) {

		GetMaterialInstance().SetTexture(propertyID, value);
	}

	public Matrix4x4 GetMatrix(string propertyName) {

		return GetMatrix(MaterialDefinition.GetPropertyID(propertyName));
	}

	public Matrix4x4 GetMatrix(int propertyID) {

		if (customMaterialProperties.ContainsKey(propertyID)) {

			return customMaterialProperties[propertyID].GetMatrix();
		}

		return GetCurrentMaterial().GetMatrix(propertyID);
	}

	public void SetMatrix(string propertyName, Matrix4x4 value) {

		SetMatrix(MaterialDefinition.GetPropertyID(propertyName), value);
	}

	public void SetMatrix(int propertyID, Matrix4x4 value) {

		if (customMaterialProperties.ContainsKey(propertyID)) {

			customMaterialProperties[propertyID].SetMatrix(value);
		}

		GetMaterialInstance().SetMatrix(propertyID, value);
	}

	/// <summary>
	/// Holds the live value of one custom property; Definition.Type decides which field
	/// ResetToDefault refills, and Texture refills nothing.
	/// </summary>
	public class CustomMaterialProperty {

		public MaterialDefinition.CustomMaterialPropertyDefinition Definition;

		protected float floatValue;
		protected Color colorValue = Color.black;
		protected Vector4 vectorValue = Vector4.zero;
		/// <summary>
		/// Starts at zero, not identity, until ResetToDefault copies the definition default; Init
		/// calls it for every entry before use.
		/// </summary>
		protected Matrix4x4 matrixValue = Matrix4x4.zero;

		public CustomMaterialProperty(MaterialDefinition.CustomMaterialPropertyDefinition definition) {

			Definition = definition;
		}

		public void ResetToDefault() {

			switch (Definition.Type) {

				case MaterialDefinition.MaterialPropertyType.Float:
					floatValue = Definition.DefaultValue.GetFloat();
					break;
				case MaterialDefinition.MaterialPropertyType.Color:
					colorValue = Definition.DefaultValue.GetColor();
					break;
				case MaterialDefinition.MaterialPropertyType.Vector:
					vectorValue = Definition.DefaultValue.GetVector();
					break;
				case MaterialDefinition.MaterialPropertyType.Matrix:
					matrixValue = Definition.DefaultValue.GetMatrix();
					break;
				case MaterialDefinition.MaterialPropertyType.Texture:
					break;
			}
		}


		public Matrix4x4 GetMatrix() {

			return matrixValue;
		}

		public void SetMatrix(Matrix4x4 value) {

			matrixValue = value;
		}

		public float GetFloat() {
			
			return floatValue;
		}

		public void SetFloat(float value) {

			floatValue = value;
		}

		public Color GetColor() {

			return colorValue;
		}

		public void SetColor(Color value) {

			colorValue = value;
		}

		public Vector4 GetVector() {

			return vectorValue;
		}

		public void SetVector(Vector4 value) {

			vectorValue = value;
		}
	}
}
