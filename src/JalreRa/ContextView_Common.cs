/*
 * Base MonoBehaviour for a scene's root context. On Awake it caps the frame rate at 30, makes sure
 * a ShadowFPS component exists, and logs the reload count and heap size. It then runs OnBinding
 * followed by OnLaunch, which subclasses override. Each frame it polls input through UpdateInput
 * and forces a garbage collection every 30th frame. Player prefs are saved on focus loss, on pause
 * and on quit, after the matching MiroLor signal is dispatched.
 */
using System;
using MiroLor.BS100;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiroLor.JalreRa
{
    public class ContextView_Common : MonoBehaviour
    {
        /// <summary>
        /// Static, so it survives scene reloads and counts how many times a context has woken up.
        /// </summary>
        protected static int counter = 0;

        private ShadowFPS fps;

        protected virtual void Awake()
        {
            Application.targetFrameRate = 30;

            // An existing ShadowFPS is reused so reloading the scene never stacks a duplicate
            // component.
            fps = gameObject.GetComponent<ShadowFPS>();

            if (!fps)
                fps = gameObject.AddComponent<ShadowFPS>();

            ShadowDebug.Log("Reload " + counter + " Heap " + GC.GetTotalMemory(true) + " Bytes");
            counter++;

            // Binding must run before OnLaunch so subclasses can use the Common properties during
            // launch.
            OnBinding();
            OnLaunch();
        }

        protected virtual void Start()
        {
            StartCoroutine(MiroLor.CheckInternetStatus());
        }

        protected virtual void UpdateInputTest()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                for (var i = 0; i < 200; i++) SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }

            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                Util_PlayerPrefs.DeleteAll();
                Util_PlayerPrefs.Save();
                MiroLor.Social.ResetProgress();
            }
        }

        protected virtual void UpdateInput()
        {
        }

        protected virtual void Update()
        {
            UpdateInput();

            // At 30 fps this triggers a full collection roughly once a second.
            if (Time.frameCount % 30 == 0) GC.Collect();
        }

        protected virtual void OnBinding()
        {
            Common.Binding();
            // Calls Common.Binding first, so the shared models exist before the dialog box view is
            // bound to its mediator.
            View<ViewPanel_DialogBox>.Bind<MediatorPanel_DialogBox>();
        }

        protected virtual void OnLaunch()
        {
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            MiroLor.applicationFocus.Dispatch(focusStatus);

            if (focusStatus == false)
                Util_PlayerPrefs.Save();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            MiroLor.applicationPause.Dispatch(pauseStatus);

            if (pauseStatus == true)
                Util_PlayerPrefs.Save();
        }

        private void OnApplicationQuit()
        {
            MiroLor.applicationQuit.Dispatch();

            Util_PlayerPrefs.Save();
        }
    }
}
