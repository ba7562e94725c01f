/*
 * Gives lazy access to one SCManager: the first instance call finds one in the scene or creates a
 * GameObject to host it, and later calls reuse it.
 */
using UnityEngine;

public class SCManager : MonoBehaviour
{
    static SCManager s_this = null;
    public static SCManager instance {
        get {
            if (null == s_this) {
                s_this = (SCManager)FindObjectOfType( typeof( SCManager ) );
            }
            if (null == s_this) {
                GameObject obj = new GameObject( typeof( SCManager ).ToString() );
                s_this = obj.AddComponent<SCManager>();
        
            }
            return s_this;
        }
    }
}
