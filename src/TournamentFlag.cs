/*
 * A map flag tied to one tournament ID and to its left and right neighbours. Awake makes it the
 * responder for its child touch points, so a touched point calls back into the MapRenderer set by
 * SetMap; OnEnable draws the full path onward when its tournament is completed, and ExtendPath
 * grows it in steps.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TournamentFlag : MonoBehaviour, MapTouchResponder {

    [SerializeField]
    private int tournamentID;
    private int foundTournamentID = -1;

    [SerializeField]
    private Tournaments.Tournament tournament;

    [SerializeField]
    private PathRenderer pathRenderer;

    public TournamentFlag LeftTarget, RightTarget;

    private MapRenderer mapRenderer;

    [SerializeField]
    private GameObject pin;

    private void Awake() {
        MapTouchPoint[] touchPointAreas = GetComponentsInChildren<MapTouchPoint>();
        foreach (MapTouchPoint mtp in touchPointAreas) {
            mtp.mtpr = this;
        }
        // Starts hidden; the pin shows only while MapRenderer has this flag selected.
        pin.SetActive(false);
    }

    private void OnEnable() {
        if(tournament.Completed && RightTarget != null) {
            pathRenderer.GenerateMesh(RightTarget, int.MaxValue);
        }
    }

    public void SetSelected(bool selected) {
        pin.SetActive(selected);
    }

    internal int GetTournamentID() {
        return tournamentID;
    }

    internal void ExtendPath() {
        pathRenderer.GenerateMeshInSteps(RightTarget);
    }

    public void HandleClick() {
        mapRenderer.SetCurrentTournamentFlag(this);
    }

    internal void SetMap(MapRenderer mapRenderer) {
        this.mapRenderer = mapRenderer;
    }
}
