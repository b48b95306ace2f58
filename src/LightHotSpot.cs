/*
 * Toggles a scene's lights object on click and, while _IsSleepAssociate is set, keeps the pet's
 * sleep state in step: lights off sends the pet to sleep, lights on wakes it, and on start the
 * lights follow the current sleep state.
 */
using UnityEngine;
using DAL;

[RequireComponent(typeof(Collider))]
public class LightHotSpot : MonoBehaviour {

    public GameObject Lights;
    public bool _IsLightOn = false;
    public bool _IsSleepAssociate = true;

    void Start() {
        // Only when no lights object was assigned is it found by path and synced with sleep; an
        // assigned one keeps the inspector's _IsLightOn.
        if (Lights == null) {
            Lights = GameObject.Find("/Lights");
            if (_IsSleepAssociate) {
                _IsLightOn = ! DALPetInfo.IsSleeping();
                Lights.SetActive(_IsLightOn);
            }
            _IsLightOn = Lights.activeSelf;
        }
    }
    void Click() {
        ToggleLights();
    }
    public void ToggleLights() {
        _IsLightOn = !_IsLightOn;
        Lights.SetActive(_IsLightOn);
        if (_IsSleepAssociate) {
            if (_IsLightOn && DALPetInfo.IsSleeping()) {
                ToAwake();
            } else if (! _IsLightOn && !DALPetInfo.IsSleeping()) {
                ToSleep();
            }
        }

        print(name + ":LightHotSpot LightsOn:" + _IsLightOn + ", Sleep:" + DALPetInfo.IsSleeping());
    }

    public void ToSleep() {
        // With sleep almost full the pet stays awake, even though ToggleLights has already
        // switched the lights off.
        if (DALPetStatus.GetStatusObj_Sleep().IsAlmostFull()) {
            return;
        }
        if (!DALPetInfo.IsSleeping()) {
            DALPetInfo.SetSleeping(true);
        }
        GameObject.FindObjectOfType<GLAniController>().ToSleep();
    }

    public void ToAwake() {
        if (!DALPetInfo.IsSleeping()) {
            return;
        }
        DALPetInfo.SetSleeping(false);
        GameObject.FindObjectOfType<GLAniController>().ToAwake();
    }
}
