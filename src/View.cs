using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View 的基类
/// </summary>
public class View : MonoBehaviour
{
    [SerializeField] protected ViewIndex viewIndex;     // 面板类型
    [SerializeField] protected Font[] fonts;            // 字体
    /// <summary>
    /// These fields are static, so all views share one registry and one stack. Each ViewIndex can
    /// be registered only once, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    private static Dictionary<ViewIndex, View> viewDic = new Dictionary<ViewIndex, View>();     // 字典缓存
    private static Stack<View> viewStack = new Stack<View>();   // 栈缓存 层级跳转
    public static System.Action refreshAction = null;             // 刷新

    public static Dictionary<ViewIndex, View> ViewDic { get { return viewDic; } }

    /// <summary>
    /// 初始化
    /// </summary>
    protected virtual void Awake()
    {
        viewDic.Add(viewIndex, this);
        // Every view starts hidden. A view enters the registry only when its Awake runs, which
        // Unity does once its GameObject is active.
        Close();
    }

    /// <summary>
    /// 栈模式 保存面板层级跳转
    /// </summary>
    /// <param name="index"></param>
    public static void OpenViewInStack(ViewIndex index)
    {
        if (viewStack.Count > 0)
        {
            // Opening the index already on top refreshes it instead of pushing it twice. Only the
            // top is compared, so an index deeper in the stack is pushed again.
            if (viewStack.Peek().viewIndex != index)
            {
                viewStack.Peek().Close();
                viewStack.Push(viewDic[index]);
            }
            viewStack.Peek().Open();
        }
        else
        {
            viewStack.Push(viewDic[index]);
            viewStack.Peek().Open();
        }
    }

    /// <summary>
    /// 打开单个面板不入栈
    /// </summary>
    /// <param name="index"></param>
    public static void OpenViewNoStack(ViewIndex index)
    {
        viewDic[index].Open();
    }

    /// <summary>
    /// 关闭栈顶面板
    /// </summary>
    public static void CloseView()
    {
        // The view below reopens without a refresh, so its entered state stays. When the stack
        // becomes empty, refreshAction runs instead.
        if (viewStack.Count > 0)
        {
            viewStack.Peek().Close();
            viewStack.Pop();
            if (viewStack.Count > 0)
            {
                viewStack.Peek().Open(false);
            } else
            {
                refreshAction?.Invoke();
            }
        }
    }

    /// <summary>
    /// 关闭 单个面板
    /// </summary>
    /// <param name="index"></param>
    public static void CloseViewNoStack(ViewIndex index)
    {
        viewDic[index].Close();
    }

    /// <summary>
    /// 关闭栈中 全部面板
    /// </summary>
    public static void CloseAllView()
    {
        // Pops silently: no view is reopened and refreshAction does not run.
        while (viewStack.Count > 0)
        {
            viewStack.Pop().Close();
        }
    }

    /// <summary>
    /// 关闭栈中 所有面板
    /// </summary>
    public static void CloseAllViewInStack()
    {
        // Goes through CloseView, so each lower view is briefly reopened and refreshAction fires
        // at the end.
        while (viewStack.Count > 0)
        {
            CloseView();
        }
    }

    /// <summary>
    /// 调用栈顶面板返回方法
    /// </summary>
    public static void BackView()
    {
        if (viewStack.Count > 0)
        {
            viewStack.Peek().GoBack();
        }
    }

    /// <summary>
    /// 面板 打开
    /// </summary>
    /// <param name="isRefresh">是否刷新</param>
    protected virtual void Open(bool isRefresh = true)
    { }

    /// <summary>
    /// 面板 关闭
    /// </summary>
    protected virtual void Close()
    { }

    /// <summary>
    /// 面板 返回
    /// </summary>
    protected virtual void GoBack()
    { }

    /// <summary>
    /// 刷新界面
    /// </summary>
    protected virtual void Refresh()
    { }
}
