using UnityEngine;

namespace MiroLor.JalreRa
{
    /// <summary>
    /// A list entry that shows one model: Init subscribes to the model's onChange and shows it
    /// once; Free unsubscribes.
    /// </summary>
    public class Item<TMODEL> : MonoBehaviour where TMODEL : Model
    {
        protected TMODEL _model;

        public void Init(TMODEL model)
        {
            _model = model;
            OnInit();
            _model.onChange += OnChange;
            OnChange();
        }

        public void Free()
        {
            if (_model == null) return;
            _model.onChange -= OnChange;
            OnFree();
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnChange()
        {
        }

        protected virtual void OnFree()
        {
        }
    }
}
