/*
 * Sets up a wrap-up screen. It localizes and scales the distance label from the CopyMachine. Once
 * the label's width is known, it sizes the side banner bars a single time. It also records the
 * positions of its children and some optional best-distance and distance objects, so
 * ResetPositions can put them back. mObjects and mPositions are parallel lists and must be added
 * to in the same order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WrapScreen: MonoBehaviour
{
	public Text distanceText;
	public RectTransform leftBannerBarRect;
	public RectTransform rightBannerBarRect;
	float spacing = 8f;

	public CopyMachine copy;

	private List<Transform> mObjects = new List<Transform>();
	private List<Vector3> mPositions = new List<Vector3>();

	bool widthUpdated = false;
	
	void Start () 
	{
	    distanceText.GetComponent<Text>().text = copy.getTextByID("distance").value;
		distanceText.GetComponent<Text>().font =  copy.gameFont;
		distanceText.GetComponent<Text>().fontStyle =  copy.fontStyle;

		var fontSize = distanceText.GetComponent<Text>().fontSize;

		if (fontSize != 0)
		{
			distanceText.GetComponent<Text>().fontSize = (int)(fontSize * copy.fontSizeMultiplier);
		}

		for (int i = 0; i < transform.childCount; i++)
		{
			mObjects.Add(transform.GetChild(i));
			mPositions.Add(transform.GetChild(i).position);
		}

		// add best distance banner stuff
		GameObject bestDistRoot = GameObject.Find("BestDistanceRoot");
		// Each optional object adds its transform and position together, or neither, so the two
		// lists keep the same indexes.
		if (bestDistRoot != null)
		{
			mObjects.Add(bestDistRoot.transform.Find("Best Background"));
			mPositions.Add(bestDistRoot.transform.Find("Best Background").position);
			mObjects.Add(bestDistRoot.transform.Find("BestDist"));
			mPositions.Add(bestDistRoot.transform.Find("BestDist").position);
		}

		// add distance text
		GameObject uiDistance = GameObject.Find("UI").transform.FindChild("WrapUpDist")?.gameObject;
		if (uiDistance != null)
		{
			mObjects.Add(uiDistance.transform);
			mPositions.Add(uiDistance.transform.position);
		}
	}
	
	void Update () 
	{
		float w = distanceText.GetComponent<RectTransform>().sizeDelta.x;
		
		// The width reads 0 until the layout has sized the label, so the bars wait for it. For w =
		// 100, each bar is 205 - 50 - 8 = 147 wide, and the left bar's x is -73.5 - 50 = -123.5.
		if (w != 0 && !widthUpdated)
		{
			leftBannerBarRect.sizeDelta = new Vector2 (205 - w / 2 - spacing, leftBannerBarRect.GetComponent<RectTransform>().sizeDelta.y);
			leftBannerBarRect.position = new Vector3 (-leftBannerBarRect.sizeDelta.x / 2 - w / 2, leftBannerBarRect.position.y);

			rightBannerBarRect.sizeDelta = new Vector2 (205 - w / 2 - spacing, rightBannerBarRect.GetComponent<RectTransform>().sizeDelta.y);

			widthUpdated = true;
		}
	}

	/// <summary>
	/// Before Start has run, both lists are empty and this does nothing.
	/// </summary>
	public void ResetPositions()
	{
		for ( int i = 0; i < mObjects.Count; i++ )
		{
			mObjects[i].transform.position = mPositions[i];
		}
	}

}
