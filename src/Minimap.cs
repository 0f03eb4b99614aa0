/*
 * Draws the minimap by mirroring the Map's list of MapIcon entries as UI icons. CreateIcons
 * destroys the current UI icons and rebuilds them from map.icons, filtering by whether a mission
 * is running. Each frame, Update moves them using each map entry's viewPos, clamped to the minimap
 * rectangle. mapIcons and mapIconsIndex are parallel lists: entry i is a UI icon and the map.icons
 * index it shows, and that index also selects its slot in iconScripts or iconScriptsPolice. Any
 * change to map.icons therefore needs a CreateIcons call before the next Update.
 */
using UnityEngine;   
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Minimap : MonoBehaviour {

    public Vector2 minimapResolution;        //minimap resolution in starting resolution
    public float cornerRadius;
    public GameObject iconParent;
    public GameObject iconPrefab;
    public GameObject iconPolicePrefab;
    public List<GameObject> mapIcons;       //Instantiated icon objects
    public List<int> mapIconsIndex;
    public Map map;
    /// <summary>
    /// Both arrays are sized to map.icons.Count, but only slots that received a UI icon are filled;
    /// the rest stay null.
    /// </summary>
    public MinimapIcon[] iconScripts;
    public MinimapIconPolice[] iconScriptsPolice;

    private void Start()
    {
        CreateIcons();
    }

    void Update () 
    {
        UpdateIconPos();
    }


    /// <summary>
    /// Loop through all the Icons displayed on the map, and move them correspondingly
    /// </summary>
    void UpdateIconPos()
    {
        for (int i = 0; i < mapIcons.Count; i++)
        {
            // Police entries live in iconScriptsPolice and all others in iconScripts, so the
            // branch must match the array that CreateIcons filled.
            if (!map.icons[mapIconsIndex[i]].policeIcon)
            {
                //Change Color
                iconScripts[mapIconsIndex[i]].SetColor(map.icons[mapIconsIndex[i]].GetColor());
                //Calculate Position
                Vector3 newPos = new Vector3(map.icons[mapIconsIndex[i]].viewPos.x * minimapResolution.x, map.icons[mapIconsIndex[i]].viewPos.y * minimapResolution.y, 0);

                // viewPos scaled by the resolution becomes a local position around the minimap
                // centre, clamped to plus or minus half the size. With a 200 by 200 minimap,
                // viewPos (0.8, -0.1) gives (160, -20), clamped to (100, -20), so the icon sits on
                // the right edge.
                newPos = new Vector3(Mathf.Min(minimapResolution.x / 2, newPos.x), Mathf.Min(minimapResolution.y / 2, newPos.y), 0);
                newPos = new Vector3(Mathf.Max(-minimapResolution.x / 2, newPos.x), Mathf.Max(-minimapResolution.y / 2, newPos.y), 0);
                iconScripts[mapIconsIndex[i]].transform.localPosition = newPos;

            }
            else
            { //if the police icons goes out of range make it disappear instead of clamping on the northern border
                // The hidden police icon is not moved. SetInvisible also stops its own updates, so
                // it stays transparent until CreateIcons replaces it.
                if (map.icons[mapIconsIndex[i]].stopPolice)
                {
                    iconScriptsPolice[mapIconsIndex[i]].SetInvisible();
                }
                else
                {
                    Vector3 newPos = new Vector3(map.icons[mapIconsIndex[i]].viewPos.x * minimapResolution.x, map.icons[mapIconsIndex[i]].viewPos.y * minimapResolution.y, 0);
                    newPos = new Vector3(Mathf.Min(minimapResolution.x / 2, newPos.x), Mathf.Min(minimapResolution.y / 2, newPos.y), 0);
                    newPos = new Vector3(Mathf.Max(-minimapResolution.x / 2, newPos.x), Mathf.Max(-minimapResolution.y / 2, newPos.y), 0);
                    iconScriptsPolice[mapIconsIndex[i]].transform.localPosition = newPos;
                }
            }
            
            
        }
    }

    public void CreateIcons(bool policeSpawn = false)
    {
        //First delete all the icons that were there before
        for (int i = mapIcons.Count - 1; i >= 0; i--)
        {
            // During a mission, unless this is a police spawn, mission map entries are destroyed
            // and removed from map.icons as well. mapIconsIndex ascends, so walking backwards
            // removes higher map indices first and keeps the lower stored indices valid.
            if (!policeSpawn && MissionManager.instance.IsCurrentlyOnAMission)
            {
                if (map.icons[mapIconsIndex[i]].missionIcon)
                {
                    Destroy(map.icons[mapIconsIndex[i]].gameObject);
                    map.icons.RemoveAt(mapIconsIndex[i]);
                }
            }
            // Every existing UI icon is destroyed, whichever branch ran.
            Destroy(mapIcons[i]);
        }
        mapIcons = new List<GameObject>();
        mapIconsIndex = new List<int>();
        // Sized after the removals, so the arrays match the current map.icons.
        iconScripts = new MinimapIcon[map.icons.Count];
        iconScriptsPolice = new MinimapIconPolice[map.icons.Count];
        //Now loop through all the icons on the map and add stuff
        for (int i = 0; i < map.icons.Count; i++)
        {
            // While on a mission, only entries tagged PersistentIcon or flagged missionIcon get a
            // UI icon, and EnableIcon switches each one on after 0.1 seconds.
            if (MissionManager.instance.IsCurrentlyOnAMission)
            {
                if (map.icons[i].tag == "PersistentIcon" || map.icons[i].missionIcon)
                {
                    if (map.icons[i].policeIcon)
                    {
                        //Add a new icon
                        GameObject newIcon = Instantiate(iconPolicePrefab);
                        newIcon.transform.SetParent(iconParent.transform, false);
                        newIcon.GetComponent<Image>().sprite = map.mapIconSprites[map.icons[i].iconType];
                        mapIcons.Add(newIcon);
                        mapIconsIndex.Add(i);
                        iconScriptsPolice[i] = newIcon.GetComponent<MinimapIconPolice>();
                        StartCoroutine(EnableIcon(newIcon));

                    }
                    else
                    {
                        GameObject newIcon = Instantiate(iconPrefab);
                        newIcon.transform.SetParent(iconParent.transform, false);
                        newIcon.GetComponent<Image>().sprite = map.mapIconSprites[map.icons[i].iconType];
                        mapIcons.Add(newIcon);
                        mapIconsIndex.Add(i);
                        // Only the regular icon is deactivated first; the police icon is not, so
                        // for it EnableIcon changes something only if the prefab starts inactive.
                        newIcon.SetActive(false); 
                        iconScripts[i] = newIcon.GetComponent<MinimapIcon>();
                        StartCoroutine(EnableIcon(newIcon));
                    }
                }
            }
            else
            {
                // Outside a mission, every police entry and every non-mission entry gets an icon,
                // shown at once, while mission entries get none.
                if (map.icons[i].policeIcon)
                {
                    //Add a new icon
                    GameObject newIcon = Instantiate(iconPolicePrefab);
                    newIcon.transform.SetParent(iconParent.transform, false);
                    newIcon.GetComponent<Image>().sprite = map.mapIconSprites[map.icons[i].iconType];
                    mapIcons.Add(newIcon);
                    mapIconsIndex.Add(i);
                    iconScriptsPolice[i] = newIcon.GetComponent<MinimapIconPolice>();
                    StartCoroutine(EnableIcon(newIcon));
                }
                else
                {
                    if (!map.icons[i].missionIcon)
                    {
                        GameObject newIcon = Instantiate(iconPrefab);
                        newIcon.transform.SetParent(iconParent.transform, false);
                        newIcon.GetComponent<Image>().sprite = map.mapIconSprites[map.icons[i].iconType];
                        mapIcons.Add(newIcon);
                        mapIconsIndex.Add(i);
                        iconScripts[i] = newIcon.GetComponent<MinimapIcon>();
                    }
                }

            }
        }
        // Places the rebuilt icons before the next Update.
        UpdateIconPos();
    }

    IEnumerator EnableIcon(GameObject ico)
    {
        yield return new WaitForSeconds(0.1f);
        // A Unity object destroyed by another CreateIcons within the 0.1 seconds compares equal to
        // null, so it is skipped.
        if(ico != null)
            ico.SetActive(true);
    }
}
