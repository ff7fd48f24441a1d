/*
 * Gives each command type one shared instance, created on first access, and runs its OnInstance
 * hook once right after creation.
 */
namespace MiroLor
{
    public class Command<TCOMMAND> where TCOMMAND : Command<TCOMMAND>, new()
    {
        private static TCOMMAND _instance;

        public static TCOMMAND instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TCOMMAND();
                    // The field is set before the hook runs, so a hook that reads instance gets
                    // this object instead of creating a second one.
                    _instance.OnInstance();
                }
                return _instance;
            }
        }
        protected virtual void OnInstance()
        {
        }
    }
}
