/*
 * Drives every TestUnit in the scene. OnAwake collects them, runs InitTest on those that are
 * InitTestUnit, and runs UpdateTest for units set to Awake. Start and Update then run the units
 * set to Start or Update. The list is gathered only once, so units created later are never run,
 * and OnAwake must come before Start for Start to see any units.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TestManager : StaticMonoBehavoir<TestManager>, IOnAwake
{
    List<TestUnit> testUnits = new List<TestUnit>();

    public void OnAwake()
    {
        // FindObjectsOfType returns only active objects, so inactive test units are skipped.
        testUnits = FindObjectsOfType<TestUnit>().ToList();
        if (testUnits.Count <= 0) return;
        foreach (TestUnit unit in testUnits)
        {
            // InitTest runs before the unit's Awake-time UpdateTest.
            if (unit is InitTestUnit initUnit)
            {
                initUnit.InitTest();
            }
            if (unit.updateMethodType == UpdateMethodTypeSimple.Awake)
            {
                unit.UpdateTest();
            }
        }

    }

    void Start()
    {
        if (testUnits.Count <= 0) return;
        foreach (TestUnit unit in testUnits)
        {
            if (unit.updateMethodType == UpdateMethodTypeSimple.Start)
            {
                unit.UpdateTest();
            }
        }
    }

    void Update()
    {
        if (testUnits.Count <= 0) return;
        foreach (TestUnit unit in testUnits)
        {
            if (unit.updateMethodType == UpdateMethodTypeSimple.Update)
            {
                unit.UpdateTest();
            }
        }
    }
}
