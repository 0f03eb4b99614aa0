/*
 * Equips the player at start with weapons recorded as owned in PlayerPrefs, and then with the
 * wrench. Each is added to the HUD menu and the player's gun list, and weapons with GunAtt have
 * their pickup physics turned off.
 */
using UnityEngine;

public class GivePlayerWeapon : MonoBehaviour
{
    public GameObject[] weaponObjects;

    public GameObject wrenchObject;

    private SetupAndUserInput userInput;
    private PlayerAtts plAtts;

    void Start()
    {
        userInput = GetComponent<SetupAndUserInput>();
        plAtts = GetComponent<PlayerAtts>();
        // Weapons come in groups of three. The third of a group is always given if owned. The
        // first or second is given only if the next slot is not owned. For example, if slots 0 and
        // 1 are owned, only 1 is given.
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            if (PlayerPrefs.HasKey("ownedWeapons" + i))
            {
                if ((i + 1) % 3 == 0)
                {
                    GiveWeapon(i);
                }
                else if ((i + 1) % 3 == 2)
                {
                    if (!PlayerPrefs.HasKey("ownedWeapons" + (i + 1)))
                    {
                        GiveWeapon(i);
                    }
                }
                else
                {
                    if (!PlayerPrefs.HasKey("ownedWeapons" + (i + 1)))
                    {
                        GiveWeapon(i);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
        GiveWrench();
    }

    void GiveWrench()
    {
        // A return of -1 means the HUD did not add it, so it is not put on the gun list.
        if (plAtts.hud.AddGoToMenu(wrenchObject) != -1)
        {
            plAtts.Guns.Add(wrenchObject);
            if (wrenchObject.GetComponent<GunAtt>())
            {
                // The held weapon is made kinematic and its colliders are turned off, so it does
                // not fall or act as a pickup.
                wrenchObject.GetComponent<Rigidbody>().isKinematic = true;
                wrenchObject.GetComponent<BoxCollider>().enabled = false;
                wrenchObject.GetComponent<SphereCollider>().enabled = false;
            }
        }
    }

    void GiveWeapon(int i)
    {
        // The weapon is activated before the HUD check, so it ends up active even when the menu
        // refuses it.
        weaponObjects[i].SetActive(true);
        if (plAtts.hud.AddGoToMenu(weaponObjects[i]) != -1)
        {
            plAtts.Guns.Add(weaponObjects[i]);
            if (weaponObjects[i].GetComponent<GunAtt>())
            {
                weaponObjects[i].GetComponent<Rigidbody>().isKinematic = true;
                weaponObjects[i].GetComponent<BoxCollider>().enabled = false;
                weaponObjects[i].GetComponent<SphereCollider>().enabled = false;
            }
        }
    }
}
