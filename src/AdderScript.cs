/*
 * Grants or revokes save-game content according to whether a product has been consumed. Each check
 * method takes a product key and ignores keys absent from DisableForProducts. It reads ownership
 * from IAPManagerScript, changes SaveData.Instance, then saves once. DoCheck syncs equipment,
 * DoOtherCheck level entries and DoThirdCheck credits. Their single-string signature fits the
 * messages IAPBindingsScript sends to its listeners.
 */
using UnityEngine;
using System.Timers;
using System.Collections.Generic;

public class AdderScript : MonoBehaviour {

    public enum EqType {
        Armor,
        Weapon,
        Skill,
        Item
    }

    /// <summary>
    /// AddIds, EquipType, Property1 and Property2 are read by the same index, so each array a check
    /// uses must be at least as long as AddIds.
    /// </summary>
    public string[] DisableForProducts;
    public string[] AddIds;
    public int[] Property1;
    public int[] Property2;
    public EqType[] EquipType;

    private List<string> myDisableProducts = new List<string>();

    void Awake() {
        myDisableProducts.AddRange(DisableForProducts);
    }
    /// <summary>
    /// Do a check to see if the specified product has been bought
    /// Remove or add the equipment respective to it
    /// Only save at the end
    /// </summary>
    /// <param name="key">Product id.</param>
    void DoCheck(string key) {
        if (!this.myDisableProducts.Contains(key)) {
            return;
        }

        var iap = IAPManagerScript.Instance;
        var sd = SaveData.Instance;

        // A missing IAPManagerScript counts as not owned, so content already present is removed.
        var shouldAdd = iap != null && iap.CheckConsumed(key);

        for (int ii = 0; ii < AddIds.Length; ii++) {
            var id = AddIds[ii];
            xsd_ct_Equipment eq = null;
            // Armor is looked up in shield slots, Weapon in primary weapon slots, Skill in
            // secondary weapon slots and Item in item slots.
            if (EquipType[ii] == EqType.Armor) {
                eq = sd.FindShieldSlot(id);
            } else if (EquipType[ii] == EqType.Weapon) {
                eq = sd.FindWeaponPrimarySlot(id);
            } else if (EquipType[ii] == EqType.Skill) {
                eq = sd.FindWeaponSecondarySlot(id);
            } else if (EquipType[ii] == EqType.Item) {
                eq = sd.FindItemSlot(id);
            }

            // Adding only when the lookup found nothing, and removing only when it found
            // something, lets repeated calls leave the save unchanged; with the key owned and
            // AddIds {"a","b"} where "a" is present, only "b" is added.
            if (shouldAdd && eq == null) {
                if (EquipType[ii] == EqType.Armor) {
                    sd.AddArmor(new xsd_ct_Equipment() {
                        Id = id,
                    });
                } else if (EquipType[ii] == EqType.Weapon) {
                    sd.AddWeapon(new xsd_ct_Equipment() {
                        Id = id,
                    });
                } else if (EquipType[ii] == EqType.Skill) {
                    // Skills are created with Property1, Property2 and Number set to zero; the
                    // other types set only Id.
                    sd.AddSkill(new xsd_ct_Equipment() {
                        Id = id,
                        Property1 = 0,
                        Property2 = 0,
                        Number = 0,
                    });
                } else if (EquipType[ii] == EqType.Item) {
                    sd.AddItem(new xsd_ct_Equipment() {
                        Id = id,
                    });
                }
            }
            if ((!shouldAdd) && eq != null) {
                if (EquipType[ii] == EqType.Armor) {
                    sd.RemoveArmor(eq);
                } else if (EquipType[ii] == EqType.Weapon) {
                    sd.RemoveWeapon(eq);
                } else if (EquipType[ii] == EqType.Skill) {
                    sd.RemoveSkill(eq);
                } else if (EquipType[ii] == EqType.Item) {
                    sd.RemoveItem(eq);
                }
            }
        }
        sd.Save();
    }

    void DoOtherCheck(string key) {
        if (!this.myDisableProducts.Contains(key)) {
            return;
        }
        
        var iap = IAPManagerScript.Instance;
        var sd = SaveData.Instance;
        
        var shouldAdd = iap != null && iap.CheckConsumed(key);
        
        for (int ii = 0; ii < AddIds.Length; ii++) {
            var id = AddIds[ii];
            var level = sd.GetWorld(id);


            // When owned, AddLevel with the id runs on every call, whatever GetWorld returned;
            // when not owned, the overload taking the found world runs, and ids with no world are
            // skipped.
            if (shouldAdd) {
               sd.AddLevel(id, Property1[ii], Property2[ii]);
            }
            if ((!shouldAdd) && level != null) {
                sd.AddLevel(level, Property1[ii], Property2[ii]);
            }
        }
        sd.Save();
    }

    void DoThirdCheck(string key) {
        if (!this.myDisableProducts.Contains(key)) {
            return;
        }
        
        var iap = IAPManagerScript.Instance;
        var sd = SaveData.Instance;
        
        var shouldAdd = iap != null && iap.CheckConsumed(key);
        // Credits grow by 5000 on each call with a listed key that is owned.
        sd.PlayerData.Credits += shouldAdd ? 5000 : 0;
        sd.Save();
    }
}
