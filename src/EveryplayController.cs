/*
 * Puts the Everyplay SDK's recording and Face Cam calls behind one component. Awake marks the
 * device as low-memory and subscribes to permission and recording events. A Face Cam request made
 * without permission asks for it and sets a flag. The permission callback stores the result and,
 * while that flag is set, tries to start a session, clearing the flag once one runs. With
 * permission, a request starts a session for streaming and stops a running one otherwise.
 */
using UnityEngine;

public class EveryplayController : Singleton<EveryplayController>
{

    private bool startFaceCamWhenPermissionGranted;
    private bool faceCamPermissionGranted;

    void Awake()
    {
        Everyplay.SetLowMemoryDevice(true);

        EveryplayFaceCamInit();
    }

    /// <summary>
    /// The SDK's events are static, so the handlers are removed when the controller is destroyed.
    /// </summary>
    void OnDestroy()
    {
        Everyplay.FaceCamRecordingPermission -= FaceCamRecordingPermission;
        Everyplay.RecordingStarted -= RecordingStarted;
        Everyplay.RecordingStopped -= RecordingStopped;
    }

    // ----- Face Cam -----

    private void EveryplayFaceCamInit()
    {
        Everyplay.FaceCamRecordingPermission += FaceCamRecordingPermission;
        Everyplay.RecordingStarted += RecordingStarted;
        Everyplay.RecordingStopped += RecordingStopped;
    }

    private void FaceCamRecordingPermission(bool granted)
    {
        faceCamPermissionGranted = granted;
        // All ready to start recording, start a Face Cam session now.
        if (startFaceCamWhenPermissionGranted)
        {
            Everyplay.FaceCamStartSession();

            // The flag is cleared only when a session is confirmed running, so a later permission
            // callback will retry.
            if (Everyplay.FaceCamIsSessionRunning())
            {
                startFaceCamWhenPermissionGranted = false;
            }
        }
    }

    /// <summary>
    /// isAudioOnly applies only when a new session starts; a session already running is left as it
    /// is.
    /// </summary>
    public void EveryplayFaceCamRequest(bool isStream, bool isAudioOnly = false)
    {

        if (faceCamPermissionGranted)
        {
            if (isStream)
            {
                if (!Everyplay.FaceCamIsSessionRunning())
                {
                    Everyplay.FaceCamSetAudioOnly(isAudioOnly);
                    Everyplay.FaceCamStartSession();
                }
            }
            else
            {
                if (Everyplay.FaceCamIsSessionRunning())
                {
                    Everyplay.FaceCamStopSession();
                }
            }
        }
        else
        {
            // IMPORTANT: RECORDING PERMISSION DIALOG CANNOT BE REQUESTED during GUI event.
            // You can do it e.g. when Everyplay sharing modal is shown via
            // Everyplay.ReadyForRecording event or some other non GUI operation
            Everyplay.FaceCamRequestRecordingPermission();
            // Makes FaceCamRecordingPermission start the session when the answer arrives.
            startFaceCamWhenPermissionGranted = true;
        }

    }

    // ----- Controller -----

    public void EveryplayShowMenu()
    {
        Everyplay.Show();
    }

    public void EveryplayStartRecording()
    {
        Everyplay.StartRecording();
    }

    public void EveryplayStopRecording()
    {
        Everyplay.StopRecording();
    }

    public void EveryplayPauseRecording()
    {
        Everyplay.PauseRecording();
    }

    public void EveryplayResumeRecording()
    {
        Everyplay.ResumeRecording();
    }

    public bool IsEveryplayRecording()
    {
        return Everyplay.IsRecording();
    }

    public bool IsEveryplayPaused()
    {
        return Everyplay.IsPaused();
    }

    public bool IsEveryplayRecordingSupported()
    {
        return Everyplay.IsRecordingSupported();
    }

    public void EveryplayEditVideo()
    {
        Everyplay.PlayLastRecording();
    }
    private void EveryplayShareVideo()
    {
        Everyplay.ShowSharingModal();
    }
    private void RecordingStarted()
    {
    }

    private void RecordingStopped()
    {
    }
}
