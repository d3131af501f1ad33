using UnityEngine;

public class Rotation : MonoBehaviour
{
    public float _rotationSpeed;
    RectTransform _rect;
    // Start is called before the first frame update
    void Awake()
    {
        _rect = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Turns _rotationSpeed degrees about Z per frame, so the rate follows the frame rate.
        _rect.Rotate(0, 0, 1f * _rotationSpeed);
    }
}
