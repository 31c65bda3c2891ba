using com.cyvonex.Shared.Types.App;
using UnityEngine;

/// <summary>
/// The game's hub in the first scene: which application this is, and the host of the coroutines of
/// the classes that are not MonoBehaviours
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance { get; private set; }

    /// <summary>
    /// The application this build is, set in the scene
    /// </summary>
    public ApplicationType App;

    /// <summary>
    /// The version of this build, sent with the requests to the server
    /// </summary>
    public string Version;

    private void Awake()
    {
        Instance = this;
    }
}
