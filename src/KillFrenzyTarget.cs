/*
 * Tracks one Kill Frenzy target from its own empty GameObject. Init resolves the target's
 * IDamageable, registers the wrapper with its KillFrenzy and, for AI enemies, shows the marker and
 * map icon. Update then follows the target and reports its death to CheckTargets exactly once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KillFrenzyTarget : MonoBehaviour
{
    [HideInInspector]
    public IDamageable      target;
    public GameObject       icon;
    public GameObject       targetObject;
    public KillFrenzy       missionFrenzy;
    [HideInInspector]
    public MapIcon          Icon;
    private bool            killed;
    private bool            newTarget;
    private bool            StopEarly;
    private GameObject      unityCarObject;
    private GameObject      ObjectMarker;

    public void Init()
    {
        // Cars expose their damage state through CarHealth.parent rather than through a component
        // on the car object itself.
        if(targetObject.tag == "Car")        
            target = targetObject.GetComponent<CarHealth>().parent;
        else
            target = targetObject.GetComponent<IDamageable>();

        missionFrenzy.FrenzyTargets.Add(this);
        if(targetObject.tag == "AI_Enemy")
        {
            // AI prefabs need a descendant tagged ObjectMarker, which FindMarker finds
            // depth-first, because the marker is activated unchecked.
            FindMarker(targetObject.transform);
            ObjectMarker.SetActive(true);
            missionFrenzy.SetIcons(icon, this);
        }
    }

    void FindMarker(Transform obj)
    {
        foreach(Transform child in obj.transform)
        {
            if(child.tag == "ObjectMarker")
            {
                ObjectMarker = child.gameObject;
                break;
            }
            FindMarker(child);
        }
    }

    void Update()
    {
        // StopEarly, set by KillYourself, halts all following and polling while the mission is
        // being cleaned up.
        if (!StopEarly)
        {
            if (!killed)
            {
                transform.position = targetObject.transform.position;
            }

            // The killed flag makes the report one-shot, so CheckTargets sees each death once even
            // though IsAlive stays false afterwards.
            if (!target.IsAlive() && !killed)
            {
                killed = true;
                if (ObjectMarker != null)
                {
                    ObjectMarker.SetActive(false);
                }
                missionFrenzy.CheckTargets(targetObject.gameObject, Icon, gameObject);
                if (Icon != null)
                {
                    Icon.SetInvisible();
                }
            }
            // When a traffic car switches to usingUnityCar, its IDamageable is read again from the
            // drivable car, only once.
            if (!killed && targetObject.tag == "Car" && targetObject.GetComponent<TrafficCar>() != null && targetObject.GetComponent<TrafficCar>().usingUnityCar && !newTarget)
            {
                unityCarObject  = targetObject.GetComponentInChildren<AxisCarController>().gameObject;
                newTarget       = !newTarget;
                target          = unityCarObject.GetComponent<IDamageable>();
            }
        }
    }

    public IEnumerator KillYourself()
    {
        // Stops Update first so it neither follows nor polls the object being deactivated.
        StopEarly = true;
        targetObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        Destroy(targetObject);
    }
}
