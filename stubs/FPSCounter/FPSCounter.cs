// Stand-in for the frame-rate display on the design tools' FPS label: counts frames over Time and writes "FPS: n" to the Text it sits on.
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour
{
    private int frames;
    private float elapsed;

    private void Update()
    {
        frames++;
        elapsed += Time.unscaledDeltaTime;
        GetComponent<Text>().text = "FPS: " + Mathf.RoundToInt(frames / elapsed);
        if (elapsed >= 1f)
        {
            frames = 0;
            elapsed = 0f;
        }
    }
}
