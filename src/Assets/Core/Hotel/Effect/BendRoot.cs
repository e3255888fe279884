/*
 * Swaps the shaders of the materials under this object between six stock shaders and matching
 * "Bend" shaders, and writes the shared _QOffset and _Dist values into each converted material. On
 * Start a coroutine waits one frame, then walks every child Renderer, including inactive ones,
 * converting one material per frame, and at the end switches the object off and on again.
 * ChangeDefaultMaterail maps the Bend shaders back to the stock ones. The two static fields are
 * read at conversion time, so changing them affects only materials converted later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BendRoot : MonoBehaviour {
	/// <summary>
	/// Static, so every BendRoot and every caller of ChangeBendMaterail share one offset and one
	/// distance.
	/// </summary>
	public static Vector4 m_QOffset = new Vector4(-4f,-4f,0,0);
	public static float m_Dist = 40.0f;
	void Start () {
		StartCoroutine(ChangeShader());
	}
	
	IEnumerator ChangeShader(){
		yield return 0;
		// Passing true includes inactive children. Reading Renderer.materials gives this renderer
		// its own material instances, so the swap does not touch the shared material assets.
		Renderer[] rrs = gameObject.GetComponentsInChildren<Renderer>(true);
		for (int i=0;i<rrs.Length;i++){
			if (rrs[i].materials!=null){
				for (int j=0;j<rrs[i].materials.Length;j++){
					// The yield comes before each material, so a renderer tree with n materials in
					// total takes about n frames to convert.
					yield return 0;
					ChangeBendMaterail(rrs[i].materials [j]);
				}
			}
		}
		// Turning the object off and on runs OnDisable and then OnEnable on its components once
		// all swaps are done.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
	
	public static void ChangeBendMaterail(Material materail){
		if(materail==null){
			return;
		}
		// Only these six exact shader names are matched; a material with any other shader is left
		// unchanged. Shader.Find returns null when the named shader is not included in the build.
		if (materail.shader.name.Equals("Mobile/Diffuse")){
			materail.shader = Shader.Find("Bend/Unlit/VertexList");
			materail.SetVector("_QOffset",m_QOffset);
			materail.SetFloat("_Dist",m_Dist);
		}else if (materail.shader.name.Equals("Mobile/Particles/Additive")){
			materail.shader = Shader.Find("Bend/Particles/Additive");
			materail.SetVector("_QOffset",m_QOffset);
			materail.SetFloat("_Dist",m_Dist);
		}else if (materail.shader.name.Equals("Mobile/Particles/Alpha Blended")){
			materail.shader = Shader.Find("Bend/Particles/Alpha_Blended");
			materail.SetVector("_QOffset",m_QOffset);
			materail.SetFloat("_Dist",m_Dist);
		}else if (materail.shader.name.Equals("Reflective/Bumped Unlit")){
			materail.shader = Shader.Find("Bend/Reflective/Bumped_Unlit");
			materail.SetVector("_QOffset",m_QOffset);
			materail.SetFloat("_Dist",m_Dist);
		}else if (materail.shader.name.Equals("Cartoon FX/Mobile Particles Additive Alpha8")){
			materail.shader = Shader.Find("Bend/Particles/Additive_Alpha8");
			materail.SetVector("_QOffset",m_QOffset);
			materail.SetFloat("_Dist",m_Dist);
		}else if (materail.shader.name.Equals("Unlit/Transparent Cutout")){
			materail.shader = Shader.Find("Bend/Unlit/CutOut");
			materail.SetVector("_QOffset",m_QOffset);
			materail.SetFloat("_Dist",m_Dist);
		}
	}
	
	/// <summary>
	/// Reverses the ChangeBendMaterail mapping. Only the shader changes; the _QOffset and _Dist
	/// values stay set on the material.
	/// </summary>
	public static void ChangeDefaultMaterail(Material materail){
		if(materail==null){
			return;
		}
		if (materail.shader.name.Equals("Bend/Unlit/VertexList")){
			materail.shader = Shader.Find("Mobile/Diffuse");
		}else if (materail.shader.name.Equals("Bend/Particles/Additive")){
			materail.shader = Shader.Find("Mobile/Particles/Additive");
		}else if (materail.shader.name.Equals("Bend/Particles/Alpha_Blended")){
			materail.shader = Shader.Find("Mobile/Particles/Alpha Blended");
		}else if (materail.shader.name.Equals("Bend/Reflective/Bumped_Unlit")){
			materail.shader = Shader.Find("Reflective/Bumped Unlit");
		}else if (materail.shader.name.Equals("Bend/Particles/Additive_Alpha8")){
			materail.shader = Shader.Find("Cartoon FX/Mobile Particles Additive Alpha8");
		}else if (materail.shader.name.Equals("Bend/Unlit/CutOut")){
			materail.shader = Shader.Find("Unlit/Transparent Cutout");
		}
	}
}
