/*
 * Base class for menu screens driven by MenuHandler. Only Start is required; StartWithCoroutine,
 * Update, Stop and Dispose do nothing by default, so subclasses override only the hooks they need.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolraVio
{
    public abstract class MenuState
    {
        protected MenuHandler menuHandler;

        public MenuState(MenuHandler menuHandler)
        {
            this.menuHandler = menuHandler;
        }

        public abstract void Start();

        public virtual void StartWithCoroutine()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void Stop()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
