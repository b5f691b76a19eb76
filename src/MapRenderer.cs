/*
 * Drives the tournament map: it keeps one selected TournamentFlag, pans a world transform by drag
 * or eases it toward the selected flag each frame, and resolves taps to touch points by color.
 * Awake selects the first flag, colors each child MapTouchPoint and hands every flag a
 * back-reference for its clicks. Every selection change deselects the old flag, selects the new
 * one and raises FlagChanged, which MapScreen uses to refresh its panel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class MapRenderer : MonoBehaviour {
    [SerializeField]
    private TournamentFlag[] tournamentFlags;

    private TournamentFlag currentFlag;

    public TournamentFlag CurrentFlag {
        get { return currentFlag; }
    }

    [SerializeField]
    private Transform worldHolder;

    [SerializeField]
    private Transform cameraHolder;

    [SerializeField]
    private float minMapY, maxMapY;

    private bool dragging = false;

    public Action FlagChanged;

    private Vector2 lastPosition;

    [SerializeField]
    private RenderTexture mapTouchTexture;
    private MapTouchPoint[] mapTouchPoints;

    private void Awake() {
        currentFlag = tournamentFlags[0];
        currentFlag.SetSelected(true);

        transform.position = Vector3.zero;

        mapTouchPoints = GetComponentsInChildren<MapTouchPoint>();
        float time = 0.5f;
        // Spreads the color parameter evenly from 0.5 across six units so the touch points get
        // different colors. With three points, variance is 2 and times are 0.5, 2.5 and 4.5, which
        // GetR, GetG and GetB turn into (0.5,0,0), (0.5,1,0) and (1,0,0.5).
        float variance = 6f / mapTouchPoints.Length;
        for (int i = 0; i < mapTouchPoints.Length; i++) {
            mapTouchPoints[i].MeshColor = new Color(GetR(time), GetG(time), GetB(time), 1);
            time += variance;
        }

        foreach (TournamentFlag flag in tournamentFlags) {
            flag.SetMap(this);
        }
    }

    /// <summary>
    /// The integer part of time picks a segment, and for that segment each channel is 1, the
    /// fractional part as a ramp, or 0; GetG and GetB use the same scheme with their own segment
    /// lists.
    /// </summary>
    private float GetR(float time) {
        int colorIndex = (int)time;
        if (colorIndex == 1 || colorIndex == 3 || colorIndex == 4) {
            return 1;
        } else if (colorIndex == 0 || colorIndex == 2 || colorIndex == 5) {
            return time - colorIndex;
        } else {
            return 0;
        }
    }
    private float GetG(float time) {
        int colorIndex = (int)time;
        if (colorIndex == 2 || colorIndex == 3 || colorIndex == 7) {
            return 1;
        } else if (colorIndex == 1 || colorIndex == 6 || colorIndex == 8) {
            return time - colorIndex;
        } else {
            return 0;
        }
    }
    private float GetB(float time) {
        int colorIndex = (int)time;
        if (colorIndex == 5 || colorIndex == 8) {
            return 1;
        } else if (colorIndex == 3 || colorIndex == 4 || colorIndex == 7) {
            return time - colorIndex;
        } else {
            return 0;
        }
    }

    public void GoToLeftTournament() {
        if (currentFlag.LeftTarget != null) {
            currentFlag.SetSelected(false);
            currentFlag = currentFlag.LeftTarget;
            if (FlagChanged != null) {
                FlagChanged();
            }

            currentFlag.SetSelected(true);
        }
    }

    internal void SetCurrentTournamentFlag(TournamentFlag tournamentFlag) {
        currentFlag.SetSelected(false);
        currentFlag = tournamentFlag;
        if (FlagChanged != null) {
            FlagChanged();
        }
        currentFlag.SetSelected(true);
    }

    public void GoToRightTournament() {
        if(currentFlag.RightTarget != null) {
            currentFlag.SetSelected(false);
            currentFlag = currentFlag.RightTarget;
            if (FlagChanged != null) {
                FlagChanged();
            }
            currentFlag.SetSelected(true);
        }
    }

    internal void SetDefaultTournament(Tournaments.Tournament targetTournament, bool panToNextTournament) {
        StartCoroutine(SetTournament(targetTournament, panToNextTournament));
    }

    private IEnumerator SetTournament(Tournaments.Tournament targetTournament, bool panToNextTournament) {
        // With no target, walks the flags from last to first and keeps overwriting, so it ends on
        // the lowest-index flag whose tournament is not completed; if all are completed the target
        // stays null and the selection is left unchanged.
        if(targetTournament == null) {
            for (int i = tournamentFlags.Length - 1; i >= 0; i--) {
                Tournaments.Tournament tournament = Tournaments.Instance.TournamentList[tournamentFlags[i].GetTournamentID()];
                if (!tournament.Completed) {
                    targetTournament = tournament;
                }
            }
        }
        if (targetTournament != null) {
            currentFlag.SetSelected(false);
            foreach (TournamentFlag flag in tournamentFlags) {
                if (Tournaments.Instance.TournamentList[flag.GetTournamentID()] == targetTournament) {
                    currentFlag = flag;
                    if (FlagChanged != null) {
                        FlagChanged();
                    }
                }
            }
            // Negating the flag's local position snaps the world holder at once, with no easing.
            worldHolder.localPosition = -currentFlag.transform.localPosition;
            currentFlag.SetSelected(true);
        }

        // Draws the path to the right neighbour in steps, waits one second, then moves the
        // selection there; Update then eases the map over to it.
        if (panToNextTournament && currentFlag.RightTarget != null) {
            currentFlag.ExtendPath();
            yield return new WaitForSeconds(1f);
            currentFlag.SetSelected(false);
            currentFlag = currentFlag.RightTarget;
            if (FlagChanged != null) {
                FlagChanged();
            }
            currentFlag.SetSelected(true);
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if (eventData.IsPointerMoving()) {
            if (dragging) {
                // Pointer delta is divided by screen width so pan speed does not depend on
                // resolution: dragging half the screen width moves 10 units. Screen y drives world
                // z.
                Vector2 movement = (eventData.position - lastPosition) / Screen.width * 20;
                worldHolder.Translate(movement.x, 0, movement.y);

                // Only z is clamped to the minMapY to maxMapY range; x is not limited here.
                if(worldHolder.transform.localPosition.z < minMapY) {
                    worldHolder.transform.localPosition = new Vector3(worldHolder.transform.localPosition.x, worldHolder.transform.localPosition.y, minMapY);
                } else if (worldHolder.transform.localPosition.z > maxMapY) {
                    worldHolder.transform.localPosition = new Vector3(worldHolder.transform.localPosition.x, worldHolder.transform.localPosition.y, maxMapY);
                }

                UpdateNearestFlag();
            }
            // Set after the movement step, so the first moving event of a drag only stores its
            // position as the baseline.
            dragging = true;
            lastPosition = eventData.position;
        }
    }

    internal bool CanLeft() {
        return currentFlag.LeftTarget != null;
    }

    internal bool CanRight() {
        return currentFlag.RightTarget != null;
    }

    private void UpdateNearestFlag() {
        // Starts from the current flag and compares with strict less-than, so on a tie the current
        // flag stays selected and FlagChanged is not raised.
        TournamentFlag nearestFlag = currentFlag;
        float nearestDistance = GetFlagOffset(cameraHolder, nearestFlag.transform);

        foreach (TournamentFlag checkFlag in tournamentFlags) {
            float checkDistance = GetFlagOffset(cameraHolder, checkFlag.transform);
            if (checkDistance < nearestDistance) {
                nearestDistance = checkDistance;
                nearestFlag = checkFlag;
            }
        }
        if (nearestFlag != currentFlag) {
            currentFlag.SetSelected(false);
            currentFlag = nearestFlag;
            currentFlag.SetSelected(true);
            if (FlagChanged != null) {
                FlagChanged();
            }
        }
    }

    internal void HandleClick(Vector2 touchPosition) {
        // Makes the touch texture the active render target to copy it into a readable Texture2D,
        // then restores the previous target before sampling.
        RenderTexture oldRenderTexture = RenderTexture.active;
        RenderTexture.active = mapTouchTexture;
        Texture2D texture = new Texture2D(mapTouchTexture.width, mapTouchTexture.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, mapTouchTexture.width, mapTouchTexture.height), 0, 0);
        texture.Apply();
        RenderTexture.active = oldRenderTexture;
        Color color = texture.GetPixel((int)(touchPosition.x * mapTouchTexture.width), (int)(touchPosition.y * mapTouchTexture.height));
        Destroy(texture);

        for (int i = 0; i < mapTouchPoints.Length; i++) {
            Color check = mapTouchPoints[i].MeshColor;
            // Channels are compared after truncating to 0-255, because the color read back from
            // the texture is quantised; every matching point that has a responder is invoked, not
            // only the first.
            if ((int)(check.r * 255) == (int)(color.r * 255) && (int)(check.g * 255) == (int)(color.g * 255) && (int)(check.b * 255) == (int)(color.b * 255)) {
                if (mapTouchPoints[i].mtpr != null) {
                    mapTouchPoints[i].mtpr.HandleClick();
                }
            }
        }
    }

    private float GetFlagOffset(Transform origin, Transform target) {
        Vector3 start = target.position;
        Vector3 end = cameraFocusPoint.position;
        return (end - start).magnitude;
    }

    public void EndDrag(PointerEventData eventData) {
        dragging = false;
    }

    [SerializeField]
    private Transform cameraFocusPoint;

    private void Update() {
        if (!dragging) {
            // While not dragging, each frame moves the world by the flag-to-camera offset times
            // deltaTime, so the gap shrinks by that fraction per frame: an offset of 10 at 0.02
            // seconds moves 0.2. Height stays unchanged.
            Vector3 dist = CurrentFlag.transform.position - cameraHolder.position;
            float newX = worldHolder.position.x - dist.x * Time.deltaTime;
            float newZ = worldHolder.position.z - dist.z * Time.deltaTime;
            worldHolder.position = new Vector3(newX, worldHolder.transform.position.y, newZ);
        }
    }
}
