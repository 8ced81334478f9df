/*
 * Gives each derived database type its own lazily loaded singleton. The first Instance access
 * loads the asset from Resources under "Db/" plus the type's full name, then runs PostLoad once so
 * subclasses can build derived data.
 */
using UnityEngine;

namespace EVDAFEN
{
    public class ScriptableDatabase<T> : ScriptableObject where T : ScriptableDatabase<T>
    {
        private static T _instance;
    
        public static T Instance
        {
            get
            {
                if ( _instance == null )
                {
                    string assetPath = (@"Db/" + typeof (T).ToString());
                    _instance = (T)Resources.Load ( assetPath, typeof ( T ) );
                    // On failure the error is logged and null is returned; _instance stays null,
                    // so the next access tries the load again.
                    if ( _instance == null )
                    {
                        Debug.LogError ("Can't load " + assetPath);
                    }
                    else
                    {
                        _instance.PostLoad();
                    }
                }
                return _instance;
            }
        }

        protected virtual void PostLoad()
        {
        }
    }
}
