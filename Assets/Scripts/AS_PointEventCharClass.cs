/*
 * Shows a popup that lists characters, each with a percentage bonus. Show stores the close
 * callback and plays a scale-in effect. On its first call only, it sets the title and its four
 * shadow copies, then starts coShow. coShow waits for the scale to finish, clones a template cell
 * per entry into a five-column grid and starts an icon load per cell. CloseButton runs the
 * callback and hides the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class AS_PointEventCharClass : MonoBehaviour
{
	private System.Action Callback;
	bool loaded;

	public void Show(Dictionary<int, float> data, System.Action callback)
	{
		Callback = callback;
		this.gameObject.SetActive(true);
		gameObject.GetComponent<UIFadeInOut>().ScaleEffect(0.2f, false);

		// Later calls reuse the grid built from the first call's data.
		if (loaded)
			return;

		loaded = true;

		TextMesh title = transform.Find("BG/Text").GetComponent<TextMesh>();


		var orgText = ST.sys(1034);
		transform.Find("BG/TextShd4").GetComponent<TextMesh>().text = orgText;
		transform.Find("BG/TextShd3").GetComponent<TextMesh>().text = orgText;
		transform.Find("BG/TextShd2").GetComponent<TextMesh>().text = orgText;
		transform.Find("BG/TextShd1").GetComponent<TextMesh>().text = orgText;
		title.text = orgText;

		StartCoroutine(coShow(data));
	}

	private IEnumerator coShow(Dictionary<int, float> data)
	{
		UIFadeInOut fade = gameObject.GetComponent<UIFadeInOut>();
		while (!fade.IsScaleEnd())
		{
			yield return null;
		}
		GameObject dummyObj = gameObject.transform.Find("ScrollableArea/Content/Dummy").gameObject;
		int count = 0;
		foreach (var pair in data)
		{
			GameObject obj = GameObject.Instantiate(dummyObj) as GameObject;
			obj.transform.parent = dummyObj.transform.parent;
			obj.transform.localScale = dummyObj.transform.localScale;
			// Cells fill rows of five, 0.17 apart: entry 7 sits in column 2, row 1, at offset
			// (0.34, -0.17).
			obj.transform.localPosition = dummyObj.transform.localPosition + new Vector3(0.17f * (count%5), -0.17f * (count/5), 0.0f);
			obj.SetActive(true);

			obj.transform.Find("Icon").GetComponent<AS_EvolveInfoButtonClass>().charID = pair.Key;

 			// Values below 1 are fractions shown to one decimal, so 0.055 gives +5.5%; larger
 			// values are truncated, so 12.8 gives +12%.
 			if (pair.Value < 1f)
				obj.transform.Find("Icon/ButtonGraphic/Buf").GetComponent<tk2dTextMesh>().text = string.Format("+{0:0.#}%", pair.Value * 100);
 			else
				obj.transform.Find("Icon/ButtonGraphic/Buf").GetComponent<tk2dTextMesh>().text = string.Format("+{0}%", (int)pair.Value);
			AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(pair.Key);

			obj.transform.Find("Icon/ButtonGraphic/Element").GetComponent<tk2dSprite>().SetSprite(AS_Define.ParseElement(def.element1, def.spCard));

			StartCoroutine(WaitLoadIcon(obj.transform.Find("Icon/ButtonGraphic/Icon").GetComponent<MeshRenderer>(), pair.Key));

			count++;
		}
		tk2dUIScrollableArea ScrollableArea = gameObject.transform.Find("ScrollableArea").GetComponent<tk2dUIScrollableArea>();
		// Length is (count/5 + 1) rows of 0.17 plus 0.05, so 7 entries give 0.39; with no entries
		// it is 0.1.
		ScrollableArea.ContentLength = (count > 0 ? Mathf.Abs(-0.17f * ((count/5)+1)) : 0.05f) + 0.05f;
	}

	private IEnumerator WaitLoadIcon(MeshRenderer mesh, int charID)
	{
		mesh.GetComponent<Renderer>().material.shader = Shader.Find("Mobile/Particles/Alpha Blended");
		AssetsBundleObj abObj = AS_AssetsBundleManageClass.instance.LoadIconResolvingAlias(charID, false);
		while (!abObj.Loaded)
		{
			yield return null;
		}
		mesh.material.mainTexture = abObj.texture;

		// The renderer stays hidden when the loaded texture is null.
		mesh.GetComponent<Renderer>().enabled = (abObj.texture != null)? true : false;
	}

	public void CloseButton()
	{
		if (Callback != null)
			Callback();
		this.gameObject.SetActive(false);
	}

}
