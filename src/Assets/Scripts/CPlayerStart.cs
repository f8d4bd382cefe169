using UnityEngine;

// Where the players start in a real-time match; CPlayer_Other places the other player's moves on its z.
public class CPlayerStart : MonoBehaviour
{
    static CPlayerStart _instance;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        // Clears only if this is the registered instance, so destroying a duplicate keeps the
        // other.
        if (_instance == this)
            _instance = null;
    }

    public static CPlayerStart Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(CPlayerStart)) as CPlayerStart;
            return _instance;
        }
    }
}
