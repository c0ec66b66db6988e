/*
 * Keeps the scene stocked with modules. Each frame, Update spawns copies until currentCount
 * reaches maxModulesOnScene, and each copy is placed xOffset further along negative x. With the
 * defaults, the x positions are 0, -21, -42 and -63. currentCount is public, so lowering it
 * elsewhere makes the next Update spawn more.
 */
using UnityEngine;

public class ModuleSpawner : StaticMonoBehavoir<ModuleSpawner> {
    public GameObject modulePrefab;
    public int maxModulesOnScene = 4;
    [HideInInspector]
    public int currentCount = 0;
    public float xOffset = 21f;

    float x = 0f;
    public void Update() {
        while (currentCount < maxModulesOnScene) {
            SpawnModule();
        }
    }
    void SpawnModule() {
        Vector3 position = Vector3.zero;
        position.x = x;
        Instantiate(modulePrefab, position, Quaternion.identity);
        x += -xOffset;
        currentCount++;
    }
}
