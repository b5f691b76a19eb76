/*
 * Shows one monster in a preview. SetMonster replaces the instance under monsterHolder, moves it
 * onto this object's layer and parents the camera to its preview point. LevelUpMonster needs
 * SetMonster to have run first; it plays the level-up status effect, a sound and an expanding
 * starburst, which Update spins constantly.
 */
using UnityEngine;
using System.Collections;

public class MonsterPreview : MonoBehaviour {
    [SerializeField] private Transform monsterHolder;
    private Monster monsterInstance;
    private Monster monsterPrefab;
    [SerializeField] private StatusEffectManager statusEffectManagerPrefab;
    [SerializeField] private GameObject cameraHolder;
    [SerializeField] private AudioSource levelUpSound;
    [SerializeField] private GameObject starburst;
    public Monster MonsterInstance {
        get {
            return monsterInstance;
        }
    }

    public Monster MonsterPrefab {
        get {
            return monsterPrefab;
        }
    }

    public void SetMonster(Monster monster) {
        starburst.SetActive(false);
        // Destroy is deferred to the end of the frame. The camera, still parented inside the old
        // instance at this point, is therefore moved onto the new one below before that removal
        // happens.
        foreach (Transform childObject in monsterHolder) {
            Destroy(childObject.gameObject);
        }
        monsterPrefab = monster;
        monsterInstance = Instantiate(monster, monsterHolder, false);
        SetLayerRecursively(monsterInstance.gameObject, gameObject.layer);
        cameraHolder.transform.parent = monsterInstance.PreviewCameraPosition;
        cameraHolder.transform.localPosition = Vector3.zero;
        cameraHolder.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
    
    private void SetLayerRecursively(GameObject obj, int newLayer) {
        obj.layer = newLayer;
        foreach (Transform child in obj.transform) {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    public void LevelUpMonster() {
        MonsterInstance.SetStatusEffectController(statusEffectManagerPrefab);
        // The newly set status effect object is moved onto the monster's layer, the same way the
        // instance itself was in SetMonster.
        SetLayerRecursively(MonsterInstance.StatusEffectmanager.gameObject, MonsterInstance.gameObject.layer);
        StartCoroutine(MonsterInstance.StatusEffectmanager.PlayStatusEffect(StatusEffectManager.StatusEffects.LEVEL_UP, MonsterInstance.monsterMaterial));
        levelUpSound.Play();
        starburst.transform.localScale = Vector3.zero;
        StartCoroutine(ExpandStarBurst());
        starburst.SetActive(true);
    }

    void Update() {
        // The starburst spins at 90 degrees per second, even while it is hidden.
        starburst.transform.Rotate(0, 0, Time.deltaTime * 90.0f, Space.Self);
    }
    
    IEnumerator ExpandStarBurst() {
        float time = 0;
        while (time < 1.0f) {
            // time grows by three units per second, so the burst reaches about scale 8 in a third
            // of a second and then settles at 5.
            time += Time.deltaTime * 3;
            yield return new WaitForEndOfFrame();
            starburst.transform.localScale = new Vector3(time * 8, time * 8, time * 8);
        }
        starburst.transform.localScale = new Vector3(5, 5, 5);
    }
}
