/*
 * The buddy permissions that the options dialog changes through the helper: permitting a buddy
 * (confirming first when it is blocked) and confirming a block.
 */
namespace FrontEnd_DotNet {
using System.Runtime.InteropServices;
using SafetyNet;

internal partial class WindowsInterfaceHelper {

  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool permitBuddy(string id) {
    if(Engine.Instance.Blocked.Contains(id) && !Module1.ConfirmUnblockBuddy(Module1.windowsInterface, id)) {
      return false;
    }
    return Engine.Instance.Permit(id);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public static unsafe bool ConfirmBlockBuddy(string id) {
    return Module1.ConfirmBlockBuddy(Module1.windowsInterface, id);
  }
}
}
