/*
 * Drives the battle camera: it moves between preset local positions, turns toward a current target
 * in each LateUpdate, shakes a separate camera transform and swaps the scenery for a colored
 * rampage backdrop. MoveCameraToPosition is the main entry point. It cancels any running follow-up
 * move, lerps to the chosen preset only when the preset changes and raises CameraMoved. For
 * PLAYER_MONSTER_FRONT it starts MoveCamera, which switches LateUpdate from smooth turning to a
 * hard LookAt by setting cameraTurnSpeed to -1 until the move finishes.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameCameraController : MonoBehaviour
{
	public Action<CameraPosition> CameraMoved;

	[SerializeField] private Transform cameraTransform;
	[SerializeField] private GameObject rampageBack;
	[SerializeField] private SpriteRenderer rampageSprite;
	[SerializeField] private Sprite red;
	[SerializeField] private Sprite blue;
	[SerializeField] private Sprite green;
	[SerializeField] private Sprite yellow;
	[SerializeField] private Sprite purple;
	public GameObject CityHolder;

	private CameraPosition currentCameraPosition;

	public WorldCameraPosition StandardPosition;
	public WorldCameraPosition StageRightPosition;
	public WorldCameraPosition PlayerMonsterFrontPosition;
	public WorldCameraPosition EnemyMonsterFrontPosition;
	public WorldCameraPosition Zero;

	public Transform DefaultCameraTarget;
	private Transform CurrentCameraTarget;

	/// <summary>
	/// Lerp rate for turning in LateUpdate; the value -1 is a flag that makes LateUpdate snap with
	/// LookAt instead.
	/// </summary>
	private float cameraTurnSpeed = 2;

	private Coroutine moveCameraRoutine;

	public enum CameraPosition
	{
		STANDARD,
		STAGE_RIGHT,
		PLAYER_MONSTER_FRONT,
		ENEMY_MONSTER_FRONT,
		PLAYER_MONSTER_CAMERA,
		ENEMY_MONSTER_CAMERA
	}

	[System.Serializable]
	public class WorldCameraPosition
	{
		public Vector3 Position;

		public override string ToString()
		{
			return Position.ToString();
		}
	}

	public enum CameraEffect
	{
		NONE,
		SHAKE,
		SHAKE_BIG
	}

	public enum RampageBackground
	{
		NONE,
		MONSTER_TYPE
	}

	public IEnumerator MoveCameraToPosition(CameraPosition cameraPosition, Monster playerMonster,
		Monster enemyMonster, bool instant = false, Transform newCameraTarget = null, Vector3 moveTarget = default, float moveTime = 0)
	{
		// A MoveCamera still running from an earlier call would fight the new move, so it is
		// stopped and the turn speed restored.
		if (moveCameraRoutine != null)
		{
			StopCoroutine(moveCameraRoutine);
			moveCameraRoutine = null;
		}
		cameraTurnSpeed = 2;
		// Re-requesting the current preset skips the move and the CameraMoved event, but can still
		// start the PLAYER_MONSTER_FRONT follow-up below.
		if (currentCameraPosition != cameraPosition)
		{
			if (CameraMoved != null)
			{
				CameraMoved(cameraPosition);
			}

			WorldCameraPosition wcp = StandardPosition;

			if (newCameraTarget != null)
			{
				CurrentCameraTarget = newCameraTarget;
			}

			switch (cameraPosition)
			{
				case CameraPosition.STAGE_RIGHT:
					wcp = StageRightPosition;
					break;
				case CameraPosition.PLAYER_MONSTER_FRONT:
					wcp = PlayerMonsterFrontPosition;
					break;
				case CameraPosition.ENEMY_MONSTER_FRONT:
					wcp = EnemyMonsterFrontPosition;
					break;
				case CameraPosition.PLAYER_MONSTER_CAMERA:
				case CameraPosition.ENEMY_MONSTER_CAMERA:
					wcp = Zero;
					break;
				default:
					// Only STANDARD, the default case, resets the look target; the other presets
					// keep either newCameraTarget or the previous target.
					CurrentCameraTarget = DefaultCameraTarget;
					wcp = StandardPosition;
					break;
			}

			if (instant)
			{
				transform.localPosition = wcp.Position;
				if (newCameraTarget != null)
				{
					CurrentCameraTarget = newCameraTarget;
				}

				transform.LookAt(CurrentCameraTarget);
			}
			else
			{
				yield return new WaitForEndOfFrame();

				Vector3 startPosition = transform.localPosition;

				float time = 0;
				while (time < 1)
				{
					// Time advances three times faster than real time and is clamped to 1, so the
					// move takes about a third of a second.
					time += Time.deltaTime * 3;
					if (time > 1)
					{
						time = 1;
					}

					transform.localPosition = Vector3.Lerp(startPosition, wcp.Position, time);
					yield return new WaitForEndOfFrame();
				}
			}

			currentCameraPosition = cameraPosition;
		}

		// Runs whenever this preset is requested, even if the camera was already there, moving on
		// toward moveTarget over moveTime.
		if (cameraPosition == CameraPosition.PLAYER_MONSTER_FRONT)
		{
			moveCameraRoutine = StartCoroutine(MoveCamera(moveTarget, moveTime));
		}
	}

	private IEnumerator MoveCamera(Vector3 target, float duration)
	{
		Debug.Log("duration = " + duration);
		cameraTurnSpeed = -1;
		Vector3 start = transform.localPosition;

		float time = 0;
		while (time < 1)
		{
			// Progress is the share of duration elapsed; Vector3.Lerp clamps it, so the last frame
			// lands exactly on target.
			time += Time.deltaTime / duration;
			transform.localPosition = Vector3.Lerp(start, target, time);

			yield return new WaitForEndOfFrame();
		}

		Debug.Log("Finish move camera");
		cameraTurnSpeed = 2;
	}

	public void ResetCamera()
	{
		// Snaps position and preset state only; the look target and rotation are left as they are.
		currentCameraPosition = CameraPosition.STANDARD;
		this.transform.localPosition = StandardPosition.Position;
	}

	public void PlayEffect(CameraEffect cameraEffect)
	{
		switch (cameraEffect)
		{
			case CameraEffect.SHAKE:
				StartCoroutine(Shake(0.1f, 0.1f));
				break;
			case CameraEffect.SHAKE_BIG:
				StartCoroutine(Shake(0.2f, 0.2f));
				break;
			default:
				return;
		}
	}

	private IEnumerator Shake(float strength = .1f, float duration = 0.1f)
	{
		// Shakes cameraTransform rather than this transform, around its position at the start, and
		// puts it back there when done.
		Vector3 originalPos = cameraTransform.localPosition;
		float time = duration;
		while (time > 0)
		{
			time -= Time.deltaTime;
			cameraTransform.localPosition = originalPos + UnityEngine.Random.insideUnitSphere * strength;
			yield return new WaitForEndOfFrame();
		}

		cameraTransform.localPosition = originalPos;
	}

	internal IEnumerator StartRampageEffect(RampageBackground rampageBackground, Monster.MonsterType type)
	{
		if (rampageBackground == RampageBackground.MONSTER_TYPE)
		{
			// MONSTER_TYPE shows a backdrop colored by monster type and hides the city and sea;
			// NONE only waits the half second.
			rampageBack.SetActive(true);
			switch (type)
			{
				case Monster.MonsterType.RED:
					rampageSprite.sprite = red;
					break;
				case Monster.MonsterType.BLUE:
					rampageSprite.sprite = blue;
					break;
				case Monster.MonsterType.GREEN:
					rampageSprite.sprite = green;
					break;
				case Monster.MonsterType.YELLOW:
					rampageSprite.sprite = yellow;
					break;
				case Monster.MonsterType.PURPLE:
					rampageSprite.sprite = purple;
					break;
			}

			CityHolder.SetActive(false);
			Sea.SetActive(false);
		}

		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Assigned from outside the class; it must be set before either rampage effect runs, since
	/// both call SetActive on it.
	/// </summary>
	public GameObject Sea { get; internal set; }

    private void LateUpdate()
    {
	    // With no default target the camera does not turn at all.
	    if (DefaultCameraTarget != null)
	    {
		    if (cameraTurnSpeed == -1)
		    {
			    transform.LookAt(CurrentCameraTarget);
		    }
		    else
		    {
			    Vector3 position = CurrentCameraTarget.position - transform.position;
			    // Eases rotation toward the target each frame at cameraTurnSpeed, instead of
			    // snapping as the -1 case does.
			    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(position),
				    Time.deltaTime * cameraTurnSpeed);
		    }
	    }
    }

    void Awake()
	{
		rampageBack.SetActive(false);
	}

	void Start()
	{
		// Set in Start so the first LateUpdate already has a target to look at.
		CurrentCameraTarget = DefaultCameraTarget;
	}

	/// <summary>
	/// Waits half a second before restoring the city and sea hidden by StartRampageEffect.
	/// </summary>
	internal IEnumerator EndRampageEffect()
	{
		yield return new WaitForSeconds(0.5f);
		rampageBack.SetActive(false);
		CityHolder.SetActive(true);
		Sea.SetActive(true);
	}
}
