/*
 * Shows a scrolling staff credits list. CreateUI puts an inactive copy of the StaffLayer prefab
 * under the main UI anchor, and Awake records the component as the static instance. Show splits
 * AS_StaffTable's text into lines: lines starting with '@' become titles and other non-empty lines
 * become names, each cloned from a hidden template. Update moves the list up every frame until it
 * passes PosEnd, then ExitButton hides the layer and destroys it.
 */
using UnityEngine;
using System;

public class AS_StaffClass : MonoBehaviour
{
    #region	Variable
    public GameObject StaffLayer;

    Transform TextList;
    GameObject DummyTitle;
    GameObject DummyName;
    /// <summary>
    /// The y position at which scrolling ends. Show computes it and Update reads it.
    /// </summary>
    float PosEnd;
    #endregion
    public static AS_StaffClass instance = null;

    /// <summary>
    /// Scroll speed in local units per second. SkipButtonDown and SkipButtonUp change it.
    /// </summary>
    float Speed = 100.0f;
    
    void Awake()
    {
        instance = this;

        TextList = StaffLayer.transform.Find("TextList").transform;
        DummyTitle = TextList.Find("TextT").gameObject;
        DummyName = TextList.Find("Text").gameObject;
    }
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        // Multiplying by deltaTime keeps the scroll rate independent of frame rate.
        TextList.localPosition += new Vector3(0,Speed*Time.deltaTime,0);

        if(TextList.localPosition.y > PosEnd) {
            ExitButton();
        }
    }
    void OnDestroy() {
        instance = null;
    }
    
    /// <summary>
    /// Does nothing while an instance exists. The prefab is parented to the anchor found by name
    /// and keeps its own local position.
    /// </summary>
    public static void CreateUI()
    {
        if (instance == null)
        {
            GameObject loadRes = Resources.Load("UIPrefabs/StaffLayer", typeof(GameObject)) as GameObject;
            GameObject createUI = UnityEngine.Object.Instantiate(loadRes) as GameObject;
            createUI.transform.parent = GameObject.Find("tk2dCamera MainUI/Anchor (MiddleCenter)").transform;
            createUI.transform.localPosition = loadRes.transform.localPosition;
            createUI.SetActive(false);
        }
    }
    /// <summary>
    /// Destroys the StaffLayer object and clears the static reference, so that CreateUI can build
    /// it again.
    /// </summary>
    public static void DestroyUI()
    {
        if (instance != null)
        {
            Destroy(instance.StaffLayer);
            instance = null;
        }
    }

    public void Show()
    {
        StaffLayer.SetActive(true);

        string[] lines = AS_StaffTable.Instance.Stuff.Split(new char[] {'\n'});
        GameObject createObj;
        Vector3 pos = new Vector3(0,0,0);
        // Vertical gaps between lines: 60 for an empty line, 65 after a title and 45 after a name.
        // pos.y ends as the total height of the text.
        for (int a = 0;a < lines.Length;a++) {
            if (string.IsNullOrEmpty(lines[a])) {
                pos.y -= 60;
            } else if(lines[a].ToCharArray()[0] == '@') {
                createObj = GameObject.Instantiate(DummyTitle) as GameObject;
                createObj.SetActive(true);
                createObj.transform.parent = DummyTitle.transform.parent;
                createObj.transform.localPosition = pos;
                createObj.GetComponent<TextMesh>().text = lines[a].Replace("@",string.Empty);
                
                pos.y -= 65;
            } else {
                createObj = GameObject.Instantiate(DummyName) as GameObject;
                createObj.SetActive(true);
                createObj.transform.parent = DummyName.transform.parent;
                createObj.transform.localPosition = pos;
                createObj.GetComponent<TextMesh>().text = lines[a].Replace("@",string.Empty);
                
                pos.y -= 45;
            }
        }
        int hight = ScreenCmd.HightUI();
        // The list starts half the UI height below the centre.
        TextList.localPosition = new Vector3(0,hight*-0.5f,0);
        // If hight is 640 and pos.y is -215, the start is -320 and PosEnd = -320 + 215 + 640 +
        // 50 = 585.
        PosEnd = TextList.localPosition.y + Mathf.Abs(pos.y) + hight + 50;
        // The skip button sits 100 units below the top edge, at x -480, with z -1 in front.
        StaffLayer.transform.Find("SkipButton").localPosition = new Vector3(-480,hight*0.5f - 100,-1);
    }
    /// <summary>
    /// Holding skip scrolls at 500. Releasing sets 150, not the starting 100.
    /// </summary>
    void SkipButtonDown() {
        Speed = 500.0f;
    }
    void SkipButtonUp() {
        Speed = 150.0f;
    }
    
    /// <summary>
    /// Called by Update when the end is reached, and usable as a button callback.
    /// </summary>
    public void ExitButton()
    {
        StaffLayer.SetActive(false);
        DestroyUI();
    }
}
