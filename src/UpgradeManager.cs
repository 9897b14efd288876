/*
 * Holds the ordered list of car upgrade sets. Each set names four wheel transforms with local
 * positions, a list of extra parts, a magnet height and stats. GetNewPartsForUpgradeSet compares a
 * set only with the set just before it in the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeManager : MonoBehaviour {

    public GameObject carRoot;

    private UpgradeSet _activeUpgradeSet;
    public UpgradeSet activeUpgradeSet { get { return _activeUpgradeSet; } }

    public List<UpgradeSet> upgradeSets = new List<UpgradeSet>();
    public int upgradeCount { get { return upgradeSets.Count; } }

    /// <summary>
    /// Returns -1 when no set is active or the active set is not in the list.
    /// </summary>
    public int activeUpgradeIndex {
        get { return upgradeSets.IndexOf(_activeUpgradeSet); }
    }

    public void SetActiveUpgradeSet(UpgradeSet upgradeSet) {

    }

    /// <summary>
    /// Returns the parts whose GameObject is missing from the previous set, plus each wheel whose
    /// GameObject differs from the previous one. For a set at index 2, only index 1 is compared. A
    /// set at index 0, or one not in the list, gives an empty array.
    /// </summary>
    public GameObject[] GetNewPartsForUpgradeSet(UpgradeSet upgradeSet) {
        List<GameObject> res = new List<GameObject>();

        UpgradeSet lastSet;
        int index = upgradeSets.IndexOf(upgradeSet);
        if (index > 0) {

            lastSet = upgradeSets[index - 1];
            foreach (var part in upgradeSet.upgradeParts) {
                if (!lastSet.Contains(part.gameObject)) {
                    res.Add(part.gameObject);
                }
            }

            if (lastSet.frontLeftWheel.gameObject != upgradeSet.frontLeftWheel.gameObject) {
                res.Add(upgradeSet.frontLeftWheel.gameObject);
            }
            if (lastSet.frontRightWheel.gameObject != upgradeSet.frontRightWheel.gameObject) {
                res.Add(upgradeSet.frontRightWheel.gameObject);
            }
            if (lastSet.rearLeftWheel.gameObject != upgradeSet.rearLeftWheel.gameObject) {
                res.Add(upgradeSet.rearLeftWheel.gameObject);
            }
            if (lastSet.rearRightWheel.gameObject != upgradeSet.rearRightWheel.gameObject) {
                res.Add(upgradeSet.rearRightWheel.gameObject);
            }
        }

        return res.ToArray();
    }

    [Serializable]
    public class UpgradePart {
        public GameObject gameObject;
        public Vector3 localPosition;

        /// <summary>
        /// Copies the fields one by one, so the clone refers to the same GameObject.
        /// </summary>
        public UpgradePart Clone() {
            return new UpgradePart {
                gameObject = this.gameObject,
                localPosition = this.localPosition
            };
        }
    }


    [Serializable]
    public class UpgradeSet {
        public string name = "Upgrade";
        public Transform frontLeftWheel;
        public Vector3 frontLeftWheelLocalPosition;
        public Transform frontRightWheel;
        public Vector3 frontRightWheelLocalPosition;
        public Transform rearLeftWheel;
        public Vector3 rearLeftWheelLocalPosition;
        public Transform rearRightWheel;
        public Vector3 rearRightWheelLocalPosition;
        public List<UpgradePart> upgradeParts = new List<UpgradePart>();

        public float magnetHeight;

        public CarStats stats;

        /// <summary>
        /// Copies the name with " copy" appended, the wheel references and positions, and a clone
        /// of each part. magnetHeight, stats and colapsed keep their defaults in the clone.
        /// </summary>
        public UpgradeSet Clone() {
            var clone = new UpgradeSet();
            clone.name = this.name + " copy";
            clone.rearLeftWheel = this.rearLeftWheel;
            clone.rearLeftWheelLocalPosition = this.rearLeftWheelLocalPosition;
            clone.rearRightWheel = this.rearRightWheel;
            clone.rearRightWheelLocalPosition = this.rearRightWheelLocalPosition;
            clone.frontLeftWheel = this.frontLeftWheel;
            clone.frontLeftWheelLocalPosition = this.frontLeftWheelLocalPosition;
            clone.frontRightWheel = this.frontRightWheel;
            clone.frontRightWheelLocalPosition = this.frontRightWheelLocalPosition;

            foreach (var item in this.upgradeParts) {
                clone.upgradeParts.Add(item.Clone());
            }

            return clone;
        }

        public bool colapsed;

        /// <summary>
        /// Matches by GameObject reference, not by position.
        /// </summary>
        public bool Contains(GameObject gameObject) {
            foreach (var item in upgradeParts) {
                if (item.gameObject == gameObject) return true;
            }
            return false;
        }
    }


    /// <summary>
    /// Activates every child, including inactive ones. Unity also calls Reset in the editor when
    /// the component is added or reset from the inspector.
    /// </summary>
    public void Reset() {

        foreach (var item in GetComponentsInChildren<Transform>(true)) {
            item.gameObject.SetActiveRecursively(true);
        }
    }

}
