/*
 * Request body holding a single courseId string.
 */
using UnityEngine;

public class SendGetPumpkin
{
    public string courseId;
}
