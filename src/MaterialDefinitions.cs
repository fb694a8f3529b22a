/*
 * Registry that maps each Material to its MaterialDefinition and exposes itself through the static
 * Instance set in Awake. Awake initializes every definition's lookups and then builds the map, so
 * lookups only work after Awake.
 */
using UnityEngine;
using System.Collections.Generic;


public class MaterialDefinitions : MonoBehaviour {

	public static MaterialDefinitions Instance;

	public bool IgnoreNoMaterialDefinitionError;

	public List<Material> Materials = new List<Material>();
	public List<MaterialDefinition> Definitions = new List<MaterialDefinition>();

	protected Dictionary<Material, MaterialDefinition> materialToDefinition = new Dictionary<Material, MaterialDefinition>();


	public void Awake() {

		Instance = this;

		Init();
	}

	public void Init() {

		foreach (MaterialDefinition definiton in Definitions) {

			definiton.Init();
		}

		InitDictionary();
	}

	/// <summary>
	/// Add throws if two definitions share a Material or one has none.
	/// </summary>
	public void InitDictionary() {

		materialToDefinition.Clear();

		foreach (MaterialDefinition definition in Definitions) {

			materialToDefinition.Add(definition.Material, definition);
		}
	}

	public MaterialDefinition GetDefinition(Material material) {

		MaterialDefinition result = null;

		if (materialToDefinition.ContainsKey(material)) {

			result = materialToDefinition[material];
		}

		// Unless IgnoreNoMaterialDefinitionError is set, an unknown material gets an empty
		// definition, appended with ID equal to its list index and cached, so the caller then gets
		// non-null.
		if (IgnoreNoMaterialDefinitionError == false && result == null) {

			MaterialDefinition definiton = new MaterialDefinition();
			definiton.ID = Definitions.Count;
			Definitions.Add(definiton);
			definiton.Material = material;
			definiton.Init();
			materialToDefinition.Add(material, definiton);

			result = definiton;
		}

		return result;
	}
}
