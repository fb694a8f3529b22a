/*
 * Pushes this component's lighting and fog settings to global shader properties every frame, in
 * edit mode as well as play mode. Start caches the property IDs. Update copies the serialized fog
 * values into working "Intermediate" fields, lets the scene's GlobalShaderValueControl override or
 * scale them, then writes the results out. The most recently updated instance becomes the static
 * Instance, and the static editor flag decides whether fog shows outside play mode. debugFog
 * reports the values written by the last Update.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class SetLocalAmbient : MonoBehaviour
{
	public Color LocalFog = Color.cyan;
	protected Color LocalFarFogColor = Color.white;
	public Color LocalGroundFogColor = Color.white;
	public float LocalFogScale = 200f;
	public float LocalFogPower = 1f;
	[NonSerialized]
	public static SetLocalAmbient Instance;
	public Color LightLocalAmbient;
	public Color LightLocalAmbientExtra;
	public Color LightLocalMinusAmbient;
	public Color LocalDynamicConcreteAmbient;
	public float LocalLightmapMaxValue = 1.75f;
	public float LocalLightmapProg = 0.3f;
	public float LocalRedLightTresholdOfsset;
	public Texture LocalFogGradientMap;
	private Color LocalAmbient;
	private Color LocalMinusAmbient;
	protected float LocalFogStart;
	protected float LocalFogEnd = 60f;
	protected float LocalFogDensity = 0.005f;
	/// <summary>
	/// Working copies rebuilt from the serialized values at the start of every Update, so global
	/// overrides never change the inspector settings.
	/// </summary>
	protected float LocalFogScaleIntermediate;
	protected float LocalFogPowerIntermediate;
	protected Color LocalFogIntermediate;
	protected Color LocalFarFogColorIntermediate;
	protected float LocalFogStartIntermediate;
	protected float LocalFogEndIntermediate;
	protected float LocalFogDensityIntermediate;
	protected Color LocalGroundFogColorIntermediate;
	public float LocalShowGroundFog;
	public float LocalGroundFogZero;
	protected float LocalGroundFogZeroIntermediate;
	public float LocalGroundFogScale;
	protected float LocalGroundFogScaleIntermediate;
	[NonSerialized]
	public static bool staticShowFogInEditor;
	private bool showFogInEditor;
	/// <summary>
	/// Shader property IDs cached once in Start and reused by Update each frame.
	/// </summary>
	private int _LightLocalAmbient;
	private int _LightLocalAmbientExtra;
	private int _LightLocalMinusAmbient;
	private int _LocalLightmapMaxValue;
	private int _LocalLightmapProg;
	private int _LocalRedLightTresholdOfsset;
	private int _LocalDynamicConcreteAmbient;
	private int _LocalFogColor;
	private int _LocalFogPower;
	private int _LocalFogScale;
	private int _LocalShowFog;
	private int _LocalShowGroundFog;
	private int _LocalGroundFogZero;
	private int _LocalGroundFogScale;
	private int _LocalGroundFogColor;
	
	public SetLocalAmbient() : base()
	{
	}

	static SetLocalAmbient()
	{
	}
	
	private void Start()
	{
		this._LightLocalAmbient = Shader.PropertyToID("_LightLocalAmbient");
		this._LightLocalAmbientExtra = Shader.PropertyToID("_LightLocalAmbientExtra");
		this._LightLocalMinusAmbient = Shader.PropertyToID("_LightLocalMinusAmbient");
		this._LocalLightmapMaxValue = Shader.PropertyToID("_LocalLightmapMaxValue");
		this._LocalLightmapProg = Shader.PropertyToID("_LocalLightmapProg");
		this._LocalRedLightTresholdOfsset = Shader.PropertyToID("_LocalRedLightTresholdOfsset");
		this._LocalDynamicConcreteAmbient = Shader.PropertyToID("_LocalDynamicConcreteAmbient");
		this._LocalGroundFogZero = Shader.PropertyToID("_LocalGroundFogZero");
		this._LocalGroundFogScale = Shader.PropertyToID("_LocalGroundFogScale");
		this._LocalGroundFogColor = Shader.PropertyToID("_LocalGroundFogColor");
		this._LocalFogColor = Shader.PropertyToID("_LocalFogColor");
		this._LocalFogPower = Shader.PropertyToID("_LocalFogPower");
		this._LocalFogScale = Shader.PropertyToID("_LocalFogScale");
		this._LocalShowFog = Shader.PropertyToID("_LocalShowFog");
		
	}
	
	private void Update()
	{
		SetLocalAmbient.Instance = this;
		// Lighting values go straight to the shaders, with no global overrides applied.
		Shader.SetGlobalColor(this._LightLocalAmbient, this.LightLocalAmbient);
		Shader.SetGlobalColor(this._LightLocalAmbientExtra, this.LightLocalAmbientExtra);
		Shader.SetGlobalColor(this._LightLocalMinusAmbient, this.LightLocalMinusAmbient);
		Shader.SetGlobalFloat(this._LocalLightmapMaxValue, this.LocalLightmapMaxValue);
		Shader.SetGlobalFloat(this._LocalLightmapProg, this.LocalLightmapProg);
		Shader.SetGlobalFloat(this._LocalRedLightTresholdOfsset, this.LocalRedLightTresholdOfsset);
		Shader.SetGlobalColor(this._LocalDynamicConcreteAmbient, this.LocalDynamicConcreteAmbient);
		// Every working value is reset from its source before any override, so overrides from
		// earlier frames don't accumulate.
		this.LocalFogIntermediate = this.LocalFog;
		this.LocalFarFogColorIntermediate = this.LocalFarFogColor;
		this.LocalFogStartIntermediate = this.LocalFogStart;
		this.LocalFogEndIntermediate = this.LocalFogEnd;
		this.LocalFogDensityIntermediate = this.LocalFogDensity;
		this.LocalFogPowerIntermediate = this.LocalFogPower;
		this.LocalGroundFogColorIntermediate = this.LocalGroundFogColor;
		this.LocalGroundFogZeroIntermediate = this.LocalGroundFogZero;
		this.LocalGroundFogScaleIntermediate = this.LocalGroundFogScale;
		this.LocalFogScaleIntermediate = this.LocalFogScale;
		this.LocalFogPowerIntermediate = this.LocalFogPower;
		GlobalShaderValueControl instance = GlobalShaderValueControl.Instance;
		if (instance != null)
		{
			// The three pass checks run in this order, so a later active pass wins: with both the
			// eighties and prototype passes above zero, the fog ends black with start 0 and end
			// 1e9, not red.
			if (instance.globalEightiesPassPower > 0f)
			{
				this.LocalFogIntermediate = new Color(1f, 0f, 0f);
				this.LocalFogStartIntermediate = 10f + this.LocalFogStart;
				this.LocalFogEndIntermediate = 20f + this.LocalFogEnd;
			}
			if (instance.globalRedvisionPassPower > 0f)
			{
				this.LocalFogIntermediate = new Color(0f, 0f, 0f);
			}
			if (instance.globalPrototypePassPower > 0f)
			{
				this.LocalFogIntermediate = new Color(0f, 0f, 0f);
				this.LocalFogStartIntermediate = 0f;
				this.LocalFogEndIntermediate = 1E+09f;
			}
			// Applied after the pass overrides, so the pass colors are blended too. With LocalFog
			// cyan (0,1,1,1), GlobalFogColor white (1,1,1,1) and override power 0.25, the result
			// is 0.75*(0,1,1,1)+0.25*(1,1,1,1) = (0.25,1,1,1). Power 0 keeps the local color and 1
			// replaces it.
			this.LocalFogPowerIntermediate *= instance.GlobalFogPower;
			this.LocalFogIntermediate = this.LocalFogIntermediate * (1f - instance.GlobalFogColorOverridePower) + instance.GlobalFogColor * instance.GlobalFogColorOverridePower;
		}
		else
		{
			// Without the control object, no overrides apply and a warning carrying the OS user
			// name is logged on every frame.
			Debug.LogWarning(Environment.UserName + "! Przeładuj level! (nie ma GlobalShaderValueControl)");
		}
		this.showFogInEditor = SetLocalAmbient.staticShowFogInEditor;
		// This is always 1 in play mode. In the editor it is 1 only when the static flag is set,
		// otherwise shaders get 0.
		float showFog = 0f;
		if (this.showFogInEditor || Application.isPlaying)
		{
			showFog = 1f;
		}
		// Turns off Unity's built-in scene fog each frame, so fog reaches shaders only through the
		// global properties set below.
		RenderSettings.fog = false;
		Shader.SetGlobalColor(this._LocalFogColor, this.LocalFogIntermediate);
		Shader.SetGlobalFloat(this._LocalFogPower, this.LocalFogPowerIntermediate);
		Shader.SetGlobalFloat(this._LocalFogScale, this.LocalFogScaleIntermediate);
		// Set by name rather than by cached ID; both address the same global property.
		Shader.SetGlobalFloat("_LocalShowGroundFog", this.LocalShowGroundFog);
		Shader.SetGlobalColor("_LocalGroundFogColor", this.LocalGroundFogColorIntermediate);
		Shader.SetGlobalFloat("_LocalGroundFogZero", this.LocalGroundFogZeroIntermediate);
		Shader.SetGlobalFloat("_LocalGroundFogScale", this.LocalGroundFogScaleIntermediate);
		Shader.SetGlobalFloat(this._LocalShowFog, showFog);
	}

	/// <summary>
	/// Runs the same per-frame push on demand, including the Instance assignment.
	/// </summary>
	public void publicUpdate()
	{
		this.Update();
	}

	/// <summary>
	/// Reports the working values from the last Update, not the serialized ones; labels and values
	/// are joined with no separators.
	/// </summary>
	public string debugFog()
	{
		return string.Concat(new object[]
		{
			"LocalShowGroundFog: ",
			this.LocalShowGroundFog,
			"_LocalGroundFogColor: ",
			this.LocalGroundFogColorIntermediate,
			"_LocalGroundFogZero: ",
			this.LocalGroundFogZeroIntermediate,
			"_LocalGroundFogScale: ",
			this.LocalGroundFogScaleIntermediate,
			"_LocalFogColor: ",
			this.LocalFogIntermediate,
			"_LocalFogPower: ",
			this.LocalFogPowerIntermediate,
			"_LocalFogScale: ",
			this.LocalFogScaleIntermediate,
			"_Gradient map: ",
			this.LocalFogGradientMap
		});
	}
}
