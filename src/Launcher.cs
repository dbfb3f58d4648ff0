using UnityEngine;

/// <summary>
/// 启动: restores the stored login, opens the splash view and sends the back key to the top view.
/// </summary>
public class Launcher : MonoBehaviour
{
    private void Start()
    {
        LoginStatus.RestoreLogin();
        View.CloseViewNoStack(ViewIndex.Wait);
        View.OpenViewNoStack(ViewIndex.Start);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            View.BackView();
        }
    }
}
