// Stand-in for 2DxFX's circle fade effect (plug-in not available here): a component and nothing more.
using UnityEngine;

public class _2dxFX_CircleFade : MonoBehaviour
{
}
