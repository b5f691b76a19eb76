/*
 * Stages a battle at one of several positions. It puts both monster holders there facing each
 * other 5 units apart, spawns a camera holder under that position, and gives the camera the city
 * holder, the look point and the sea. Awake moves every position's buildings into the city holder.
 * Update keeps the sea level and unrotated under the moving camera.
 */
using UnityEngine;

public class BattleStage : MonoBehaviour
{
    public GameObject MyMonsterHolder;
    public GameObject EnemyMonsterHolder;
    [SerializeField]
    BattlePosition[] battlePositions;
    [SerializeField]
    GameCameraController gameCameraHolderPrefab;

    GameCameraController gameCameraHolder;

    public GameObject CityHolder;

    int currentBattlePosition;
    

    [SerializeField]
    GameObject sea;
    float seaHeight;

    public bool fellDown = false;

    public bool MovesCanMiss = true;

    public GameCameraController GameCameraHolder {
        get {
            return gameCameraHolder;
        }
    }
    /// <summary>
    /// The index must be within battlePositions. Each call instantiates a new camera holder.
    /// </summary>
    public void SetBattlePosition(int currentBattlePosition)
    {
        this.currentBattlePosition = currentBattlePosition;
        MyMonsterHolder.transform.parent = battlePositions[currentBattlePosition].transform;
        EnemyMonsterHolder.transform.parent = battlePositions[currentBattlePosition].transform;
        MyMonsterHolder.transform.localPosition = Vector3.zero;
        // The player's monster is turned 180 degrees to face the enemy standing at local z 5.
        MyMonsterHolder.transform.localRotation = Quaternion.Euler(0, 180, 0);
        EnemyMonsterHolder.transform.localPosition = new Vector3(0, 0, 5);
        EnemyMonsterHolder.transform.localRotation = Quaternion.identity;

        gameCameraHolder = Instantiate(gameCameraHolderPrefab, battlePositions[currentBattlePosition].transform, false);
        GameCameraHolder.CityHolder = CityHolder;
        gameCameraHolder.DefaultCameraTarget = battlePositions[currentBattlePosition].CameraLookPoint;

        // The height is saved before the sea is parented to the camera, and Update restores it
        // every frame.
        seaHeight = sea.transform.position.y;
        sea.transform.SetParent(gameCameraHolder.transform);
        sea.transform.rotation = Quaternion.identity;
        gameCameraHolder.Sea = sea;
    }

    void Update() {
        sea.transform.rotation = Quaternion.identity;
        sea.transform.position = new Vector3(sea.transform.position.x, seaHeight, sea.transform.position.z);
    }

    public void Awake()
    {
        foreach (BattlePosition battlePosition in battlePositions)
        {
            battlePosition.SetCityHolder(CityHolder.transform);
        }
    }

    internal void SetRandomBattlePosition()
    {
        // The integer Random.Range excludes its upper bound, so every position from 0 to Length -
        // 1 can be picked.
        SetBattlePosition(Random.Range(0, battlePositions.Length));
    }

    /// <summary>
    /// The buildings fall whatever the value of fellDown, but the sound is skipped when fellDown is
    /// true. Nothing in this class sets it.
    /// </summary>
    public void RampageDestroyBuildings()
    {
        battlePositions[currentBattlePosition].RampageDestroyBuildings();
        if(!fellDown) {
            AudioManager.Instance.PlayBuildingFallSound();
        }
    }
}
