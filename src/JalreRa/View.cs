using UnityEngine;

namespace MiroLor.JalreRa
{
    /// <summary>
    /// A scene object that a mediator drives. Bind finds the scene's view, binds it, then adds and
    /// binds its mediator on the same object; when the object goes, the mediator is freed first,
    /// then the view.
    /// </summary>
    public class View<TVIEW> : MonoBehaviour where TVIEW : View<TVIEW>
    {
        public static void Bind<TMEDIATOR>() where TMEDIATOR : Mediator<TVIEW>
        {
            TVIEW view = FindObjectOfType<TVIEW>();

            // The dialog box is bound in every scene, so a scene without the view is no error.
            if (!view)
            {
                ShadowDebug.Log(typeof(TVIEW).Name + "::Bind: no view in the scene");
                return;
            }

            view.OnBind();

            TMEDIATOR mediator = view.gameObject.AddComponent<TMEDIATOR>();
            mediator.view = view;
            mediator.Bind();
        }

        public virtual void OnBind()
        {
        }

        public virtual void OnFree()
        {
        }
    }
}
