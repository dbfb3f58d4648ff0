/*
 * Paging pair held by SendKeChengList, SendMessageList and SendZiKuList; both index and size
 * default to 1.
 */
using UnityEngine;

public class Page
{
    public int PageIndex;
    public int PageSize;

    public Page(int index = 1, int size = 1)
    {
        this.PageIndex = index;
        this.PageSize = size;
    }
}
