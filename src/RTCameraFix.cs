using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class RTCameraFix : MonoBehaviour
{
  void Start()
  {
    var camera = this.GetComponent<Camera>();
    // Only runs when the camera draws into a texture. It matches the aspect to that texture;
    // texel size is the inverse of width and height, so width / height is texel y / texel x.
    if (camera.targetTexture)
    {
      Vector2 texelSize = camera.targetTexture.texelSize;
      camera.aspect = texelSize.y / texelSize.x;
    }
  }
}
