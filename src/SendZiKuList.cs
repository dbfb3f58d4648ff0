/*
 * Paged request: a Page plus a hanzi string.
 */
using UnityEngine;

public class SendZiKuList
{
    public Page page;
    public string hanzi;
}
