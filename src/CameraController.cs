/*
 * Keeps the camera at a fixed offset from the player. Once SetTarget gives it an override target,
 * it eases toward that target instead.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{

    public static CameraController Instance { get; private set; }

    Vector3 offsetFromPlayer;

    [SerializeField] Transform overrideFollowTarget = null;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

        // The offset is captured once from the scene layout, so PlayerController.Instance must be
        // set by this camera's Start.
        offsetFromPlayer = transform.position - PlayerController.Instance.transform.position;


    }
    public void SetTarget(Transform t)
    {
        overrideFollowTarget = t;
    }
    // Update is called once per frame
    void LateUpdate()
    {
        if (!overrideFollowTarget)
        {
            transform.position = PlayerController.Instance.transform.position + offsetFromPlayer;
            return;
        }

        Vector3 targetPos = new Vector3(overrideFollowTarget.position.x, overrideFollowTarget.position.y, transform.position.z);
        // Lerp with deltaTime*5 closes about 5×deltaTime of the remaining gap each frame, roughly
        // 8% at 60 fps. The camera keeps its own z.
        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 5f);
    }
}
