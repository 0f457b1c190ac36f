/*
 * Gives the rest of the program one shared entry point for its user interface: modal prompts,
 * yes/no confirmations, tray balloon tips and custom dialogs. It also formats transfer rates, time
 * remaining and file sizes as text. init builds the single instance, and its constructor registers
 * a set of preconfigured message boxes with MessageBoxExManager under string names; later calls
 * look those boxes up by name and fill in text before showing them. Most methods that show UI
 * first check whether the main form needs a cross-thread call; if so they call themselves again
 * through Form.Invoke and return the marshalled result, so a worker thread blocks until the user
 * answers. When the form is missing, disposed or has no handle, the UI is shown directly on the
 * calling thread.
 */
namespace FrontEnd_DotNet {
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using NativeCollections;
using helper;
using MessageBoxExLib;

internal partial class WindowsInterfaceHelper {

  /// <summary>
  /// The one shared instance; instance() returns null until init has run, and each later init call
  /// replaces it.
  /// </summary>
  protected static WindowsInterfaceHelper staticObj;

  /// <summary>
  /// Main form, used both as owner of dialogs and as the target for cross-thread marshalling; it
  /// may be null, so every use goes through the window getters or a null check.
  /// </summary>
  protected MainForm __mainForm;

  public bool guestMode;

  public bool hiddenMode;

  /// <summary>
  /// Tray icon for balloon tips; notifyBalloonTip also uses its Tag to remember the click handler
  /// it last attached.
  /// </summary>
  public NotifyIcon notifyIcon;

  private string currentFileSystemSyncInProgressId;

  public static WindowsInterfaceHelper instance() {
    return staticObj;
  }

  /// <summary>
  /// Must run once before anything calls instance(); the MarshalAs U1 attributes here and
  /// throughout fix bool at one byte whenever these members are marshalled.
  /// </summary>
  public static void init(MainForm mainForm, NotifyIcon notifyIcon, [MarshalAs(UnmanagedType.U1)] bool guestMode, [MarshalAs(UnmanagedType.U1)] bool hiddenMode) {
    staticObj = new WindowsInterfaceHelper(mainForm, notifyIcon, guestMode, hiddenMode);
  }

  protected WindowsInterfaceHelper(MainForm mainForm, NotifyIcon notifyIcon, [MarshalAs(UnmanagedType.U1)] bool guestMode, [MarshalAs(UnmanagedType.U1)] bool hiddenMode) : base() {
    // One local is reused for every box; each box stays registered under its name so that
    // GetMessageBox can return it later.
    MessageBoxEx box = null;
    string dontAskText = "Don't ask me this again";
    string dontTellText = "Don't tell me this again";
    __mainForm = mainForm;
    this.notifyIcon = notifyIcon;
    this.guestMode = guestMode;
    this.hiddenMode = hiddenMode;
    box = MessageBoxExManager.CreateMessageBox("NotifyAboutQuittingSN");
    box.Caption = "DalnoVan";
    box.Text = ("Quitting DalnoVan will mean your files are no longer protected.\nDo you still wish to quit?");
    box.AddButtons(System.Windows.Forms.MessageBoxButtons.YesNo);
    box.Icon = MessageBoxExIcon.Question;
    box.SaveResponseText = dontAskText;
    box.AllowSaveResponse = true;
    box.SaveResponseCompare = "Yes";
    box.PlayAlsertSound = false;
    // No Text is set for this box, so whoever shows it must pass the message through
    // showNamedMessageBox's text argument.
    box = MessageBoxExManager.CreateMessageBox("notEnoughBuddiesForBackupCopiesWarning");
    box.Caption = "DalnoVan";
    box.AddButtons(System.Windows.Forms.MessageBoxButtons.OK);
    box.Icon = MessageBoxExIcon.Information;
    box.SaveResponseText = dontTellText;
    box.AllowSaveResponse = true;
    box.PlayAlsertSound = false;
    // showNamedMessageBox overwrites TopMost with its own argument on every call, so the true set
    // here is replaced when the box is shown that way.
    box = MessageBoxExManager.CreateMessageBox("askAboutBuddyPermissionsHandler");
    box.Caption = "DalnoVan";
    box.AddButtons(System.Windows.Forms.MessageBoxButtons.YesNo);
    box.Icon = MessageBoxExIcon.Question;
    box.AllowSaveResponse = false;
    box.TopMost = true;
    box.PlayAlsertSound = false;
    box = MessageBoxExManager.CreateMessageBox("newBackupsAdded");
    box.Caption = "DalnoVan";
    box.AddButtons(System.Windows.Forms.MessageBoxButtons.OK);
    box.Icon = MessageBoxExIcon.Information;
    box.AllowSaveResponse = true;
    box.PlayAlsertSound = false;
    box.SaveResponseText = dontTellText;
    box.Text = ("New backups added successfully. DalnoVan will back these files up automatically from now on.");
    box = MessageBoxExManager.CreateMessageBox("addBackupsQuestion");
    box.Caption = "DalnoVan";
    // The button labels differ from the returned values; questionAddBackups compares against the
    // "Yes" value, not the "Backup" label.
    box.AddButton("Backup", "Yes");
    box.AddButton("Cancel", "No");
    box.Icon = MessageBoxExIcon.Question;
    box.AllowSaveResponse = true;
    box.PlayAlsertSound = false;
    box.SaveResponseText = dontAskText;
    box.Text = ("Are you sure you want to backup these item(s)?");
    // The two generic boxes are shared and have no fixed text; genericMessageBox and
    // genericMessageBoxYesNo set Text or Rtf on each use, replacing the previous message.
    box = MessageBoxExManager.CreateMessageBox("genericMessageBox");
    box.Caption = "DalnoVan";
    box.AddButtons(System.Windows.Forms.MessageBoxButtons.OK);
    box.Icon = MessageBoxExIcon.Information;
    box.AllowSaveResponse = false;
    box.PlayAlsertSound = false;
    box = MessageBoxExManager.CreateMessageBox("genericMessageBoxYesNo");
    box.Caption = "DalnoVan";
    box.AddButtons(System.Windows.Forms.MessageBoxButtons.YesNo);
    box.Icon = MessageBoxExIcon.Question;
    box.AllowSaveResponse = false;
    box.PlayAlsertSound = false;
    box = MessageBoxExManager.CreateMessageBox("UserRefuseSetupNewAccount");
    box.Caption = "DalnoVan";
    box.Text = ("DalnoVan will not be set up at this time.");
    box.AddButtons(System.Windows.Forms.MessageBoxButtons.OK);
    box.Icon = MessageBoxExIcon.Information;
    box.SaveResponseText = ("Don't prompt me to setup DalnoVan in future.");
    box.AllowSaveResponse = true;
    box.PlayAlsertSound = false;
    box.UseSavedResponse = false;
  }

  public MainForm _getMainForm() {
    return __mainForm;
  }

  /// <summary>
  /// With a main form present, a call from a worker thread re-enters this method on the form's
  /// thread and waits for it. The notice is then shown and Exit is called on the form. Without a
  /// form, the user is only told to restart. Both notices pass useForm false, so the box has no
  /// owner.
  /// </summary>
  public void needLatestVersionMessageHelper() {
    var mainForm = __mainForm;
    if(mainForm != null) {
      if(mainForm.InvokeRequired) {
        mainForm.Invoke(new DelClass.NoArgsDelegate(needLatestVersionMessageHelper));
      }
      else {
        genericMessageBox("A new version of DalnoVan is now available. This update will be applied now.", false, false, false);
        mainForm.Exit(false, true);
      }
    }
    else {
      genericMessageBox("A new version of DalnoVan is now available. Please restart DalnoVan to update.", false, false, false);
    }
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool isGuestMode() {
    return guestMode;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool isHiddenMode() {
    return hiddenMode;
  }

  /// <summary>
  /// Visibility is required because an owner must be on screen for a dialog to appear over it; null
  /// tells callers to show the dialog unowned.
  /// </summary>
  public System.Windows.Forms.Form getWindowToShowFrom() {
    System.Windows.Forms.Form result;
    if(__mainForm != null && !(__mainForm.IsDisposed) && __mainForm.IsHandleCreated && __mainForm.Visible) {
      result = __mainForm;
    }
    else {
      result = null;
    }
    return result;
  }

  /// <summary>
  /// Only a live handle is needed for Invoke, so unlike getWindowToShowFrom a hidden form still
  /// qualifies for marshalling.
  /// </summary>
  public System.Windows.Forms.Form getWindowToInvokeFrom() {
    System.Windows.Forms.Form result;
    if(__mainForm != null && !(__mainForm.IsDisposed) && __mainForm.IsHandleCreated) {
      result = __mainForm;
    }
    else {
      result = null;
    }
    return result;
  }

  /// <summary>
  /// Converts bytes to bits first, then picks a unit by strict thresholds, formatting with the
  /// current culture's separators. Example: 200,000 B/s gives 1,600,000 bits and "1.6 Mbps" (or
  /// "1.6 Megabits/sec").
  /// </summary>
  public static string bytesPerSecondString(long bytesPerSecond, [MarshalAs(UnmanagedType.U1)] bool shortFormat) {
    long bitsPerSecond = bytesPerSecond * 8;
    string result;
    object[] kiloArgs, megaArgs;
    string zeroUnit, smallUnit, kiloUnit, megaUnit;
    double kilobits;
    uint wholeKilobits;
    // Thresholds are strict, so exactly 1,000,000 bits falls to the next branch and reads "1000
    // Kbps".
    if(bitsPerSecond > 1000000) {
      double megabits = bitsPerSecond / 1e+06;
      megaArgs = new object[2];
      megaArgs[0] = megabits;
      if(shortFormat) {
        megaUnit = "Mbps";
      }
      else {
        megaUnit = "Megabits/sec";
      }
      megaArgs[1] = megaUnit;
      result = string.Format(CultureInfo.CurrentCulture, "{0:0.0} {1}", megaArgs);
    }
    else if(bitsPerSecond > 1000) {
      // Integer division truncates: 1,999 bits become "1 Kbps".
      wholeKilobits = (uint)(bitsPerSecond / 1000);
      if(shortFormat) {
        kiloUnit = "Kbps";
      }
      else {
        kiloUnit = "Kilobits/sec";
      }
      result = wholeKilobits.ToString(CultureInfo.CurrentCulture) + " " + kiloUnit;
    }
    else if(bitsPerSecond > 0) {
      // Below one kilobit a decimal is kept: 100 B/s gives 800 bits and "0.8 Kbps".
      kilobits = bitsPerSecond / 1000d;
      kiloArgs = new object[2];
      kiloArgs[0] = kilobits;
      if(shortFormat) {
        smallUnit = "Kbps";
      }
      else {
        smallUnit = "Kilobits/sec";
      }
      kiloArgs[1] = smallUnit;
      result = string.Format(CultureInfo.CurrentCulture, "{0:0.0} {1}", kiloArgs);
    }
    else {
      // Zero and negative rates both end here as "0 Kbps".
      if(shortFormat) {
        zeroUnit = "Kbps";
      }
      else {
        zeroUnit = "Kilobits/sec";
      }
      result = "0 " + zeroUnit;
    }
    return result;
  }

  /// <summary>
  /// Chooses the largest unit the time strictly exceeds: days and hours keep one decimal, while
  /// minutes and seconds are rounded to whole numbers.
  /// </summary>
  public static string timeRemainingMsString(long timeLeftMsInt) {
    double timeLeftMs;
    object[] hoursArgs, daysArgs;
    int seconds, minutes;
    string result = null;
    double second = 1000;
    double minute = 60 * second;
    double hour = 60 * minute;
    double day = 24 * hour;
    timeLeftMs = timeLeftMsInt;
    if(timeLeftMs > day) {
      double days = timeLeftMs / day;
      daysArgs = new object[1];
      daysArgs[0] = days;
      result = string.Format(CultureInfo.CurrentCulture, "{0:0.0} days left", daysArgs);
    }
    else {
      if(timeLeftMs > hour) {
        double hours = timeLeftMs / hour;
        hoursArgs = new object[1];
        hoursArgs[0] = hours;
        result = string.Format(CultureInfo.CurrentCulture, "{0:0.0} hours left", hoursArgs);
      }
      else {
        if(timeLeftMs > minute) {
          // Math.Round defaults to banker's rounding, so 150,000 ms is 2.5 minutes and prints "2
          // minutes left".
          minutes = (int)System.Math.Round(timeLeftMs / minute);
          result = minutes.ToString(CultureInfo.CurrentCulture) + " minutes left";
        }
        else {
          if(timeLeftMs > second) {
            seconds = (int)System.Math.Round(timeLeftMs / second);
            result = seconds.ToString(CultureInfo.CurrentCulture) + " seconds left";
          }
          else {
            // 1000 ms or less, including zero and negative values, yields an empty string rather
            // than "0 seconds left".
            result = "";
          }
        }
      }
    }
    return result;
  }

  /// <summary>
  /// Uses binary units (1024-based) with strict thresholds, so a value exactly on a boundary is
  /// shown in the smaller unit.
  /// </summary>
  public static string fileSizeStringShort(ulong fileSize) {
    string result;
    object[] kbArgs, mbArgs, gbArgs;
    uint kilobytes, megabytes;
    if(fileSize > 1073741824) {
      double gigabytes = fileSize / 1.073741824e+09;
      gbArgs = new object[1];
      gbArgs[0] = gigabytes;
      // The value here always exceeds 1, so the optional integer digit of "#.0" is present: 1.5
      // GiB prints "1.5 GB".
      result = string.Format(CultureInfo.CurrentCulture, "{0:#.0} GB", gbArgs);
    }
    else {
      if(fileSize > 1048576) {
        // Casting to uint truncates: 5,000,000 bytes is 4.77 MiB and prints "4 MB".
        megabytes = (uint)(fileSize / 1.048576e+06);
        mbArgs = new object[1];
        mbArgs[0] = megabytes;
        result = string.Format(CultureInfo.CurrentCulture, "{0:#,0} MB", mbArgs);
      }
      else {
        if(fileSize > 1024) {
          kilobytes = (uint)(fileSize / 1024);
          kbArgs = new object[1];
          kbArgs[0] = kilobytes;
          result = string.Format(CultureInfo.CurrentCulture, "{0:#,0} KB", kbArgs);
        }
        else {
          // Any size from 1 to 1024 bytes inclusive is rounded up to "1 KB", so a non-empty file
          // never shows as zero.
          if(fileSize > 0) {
            result = "1 KB";
          }
          else {
            result = "0 KB";
          }
        }
      }
    }
    return result;
  }

  public delegate void MessageBoxWithDetailsTextBoxDelegate(string message, string details, System.Windows.Forms.Form form);

  /// <summary>
  /// Shows DialogWithTextBox modally, owned by the given form or unowned when form is null. The
  /// dialog is disposed afterwards because a form shown with ShowDialog is not disposed when it
  /// closes.
  /// </summary>
  public void messageBoxWithDetailsTextBox(string message, string details, System.Windows.Forms.Form form) {
    object[] args = null;
    DialogWithTextBox dialog = null;
    MessageBoxWithDetailsTextBoxDelegate del = null;
    System.Windows.Forms.Form invokeForm = getWindowToInvokeFrom();
    if(invokeForm != null && invokeForm.InvokeRequired) {
      args = new object[3];
      args[0] = message;
      args[1] = details;
      args[2] = form;
      del = new MessageBoxWithDetailsTextBoxDelegate(messageBoxWithDetailsTextBox);
      // The form is fetched again because it can be disposed between the check and the call; in
      // that case an exception is thrown instead of showing UI on the worker thread.
      System.Windows.Forms.Form target = getWindowToInvokeFrom();
      if(target != null) {
        target.Invoke(del, args);
      }
      else {
        throw new System.Exception("No window to invoke from");
      }
    }
    else {
      dialog = new DialogWithTextBox(message, details);
      if(form != null) {
        System.Windows.Forms.Form owner = form;
        if(form == null) {
          owner = getWindowToShowFrom();
        }
        dialog.ShowDialog(owner);
      }
      else {
        dialog.ShowDialog();
      }
      if(dialog != null) {
        dialog.Dispose();
      }
    }
  }

  /// <summary>
  /// Returns true only when the user picks "Remove Backups".
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public bool confirmDeleteBackupFilesQuestion([MarshalAs(UnmanagedType.U1)] bool topMost) {
    string message = "Are you sure you want to remove these backups?";
    return genericMessageBoxBinary(message, "Remove Backups", "Cancel", topMost);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool confirmDeleteBackupFilesQuestion() {
    return confirmDeleteBackupFilesQuestion(false);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool confirmBackupChangesWhichHaveDeletions() {
    return genericMessageBoxBinary("You have chosen to remove some backups. Continue?", "Remove Backups", "Cancel");
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool confirmBackingUpWholeSystem() {
    return genericMessageBoxBinary("It is not recommended that you backup the entire computer because system programs and settings may not work correctly even when restored. Are you sure you want to do this?", "Backup anyway", "Cancel");
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool confirmBackingUpWindowsDrive() {
    return genericMessageBoxBinary("It is not recommended that you backup this entire drive because system programs and settings may not work correctly even when restored. Are you sure you want to do this?", "Backup anyway", "Cancel");
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool questionUpdateDalnoVan() {
    return genericMessageBoxBinary("An update is available for DalnoVan. Would you like to update now?", "Update DalnoVan", "Cancel");
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool confirmRecoverTooLongPath() {
    int recover;
    // "Cancel" is passed as the Yes-valued button, so genericMessageBoxBinary returns true for
    // cancel; negating it makes the method return true only when the user picks "Recover Anyway".
    if(!(genericMessageBoxBinary("WARNING: Some of the files will have paths which are too long for Windows to deal with. Recovery of these long filenames will probably fail. It is strongly recommended that you cancel and restore the files to a shorter directory (e.g. \"C:\\files\").", "Cancel", "Recover Anyway"))) {
      recover = 1;
    }
    else {
      recover = 0;
    }
    return recover != 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool shouldRemoveSpecialFolder(string systemPath) {
    // Returns true when the user chooses to remove the folder, false when they choose to back it
    // up anyway.
    return genericMessageBoxBinary(("You have selected the following system folder for backup: \n\n\"" + systemPath) + "\"\n\nIt is not recommended that you backup this folder, as system programs and settings may not work correctly even when restored. Would you like to remove this folder from backups?", "Remove System Folder", "Backup anyway");
  }

  public void addedBackups() {
    showNamedMessageBox("newBackupsAdded", null, false);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool questionAddBackups([MarshalAs(UnmanagedType.U1)] bool showDialogTopmost) {
    return showNamedMessageBox("addBackupsQuestion", null, showDialogTopmost).Equals("Yes");
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public delegate bool GenericMessageBoxYesNoDelegate(string message, [MarshalAs(UnmanagedType.U1)] bool topMost, [MarshalAs(UnmanagedType.U1)] bool rtf);

  /// <summary>
  /// Reuses the shared "genericMessageBoxYesNo" box; rtf decides whether message goes into Rtf or
  /// plain Text, and true is returned only for the "Yes" value.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public bool genericMessageBoxYesNo(string message, [MarshalAs(UnmanagedType.U1)] bool topMost, [MarshalAs(UnmanagedType.U1)] bool rtf) {
    MessageBoxEx box = null;
    object[] args = null;
    bool result;
    GenericMessageBoxYesNoDelegate del = null;
    System.Windows.Forms.Form invokeForm = getWindowToInvokeFrom();
    if(invokeForm != null && invokeForm.InvokeRequired) {
      args = new object[3];
      args[0] = message;
      args[1] = topMost;
      args[2] = rtf;
      del = new GenericMessageBoxYesNoDelegate(genericMessageBoxYesNo);
      System.Windows.Forms.Form target = getWindowToInvokeFrom();
      object returned;
      if(target != null) {
        returned = target.Invoke(del, args);
      }
      else {
        throw new System.Exception("No window to invoke from");
      }
      // Invoke returns the recursive call's bool boxed as object, so it is unboxed here.
      result = (bool)returned;
    }
    else {
      box = MessageBoxExManager.GetMessageBox("genericMessageBoxYesNo");
      if(rtf) {
        box.Rtf = message;
      }
      else {
        box.Text = message;
      }
      box.TopMost = topMost;
      result = box.Show(getWindowToShowFrom()).Equals("Yes");
    }
    return result;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public delegate bool GenericMessageBoxBinaryDel(string message, string yesButton, string noButton, [MarshalAs(UnmanagedType.U1)] bool topMost);

  [return: MarshalAs(UnmanagedType.U1)]
  public bool genericMessageBoxBinary(string message, string yesButton, string noButton, [MarshalAs(UnmanagedType.U1)] bool topMost) {
    MessageBoxEx box = null;
    object[] args = null;
    string boxName = null;
    bool result;
    GenericMessageBoxBinaryDel del = null;
    System.Windows.Forms.Form invokeForm = getWindowToInvokeFrom();
    if(invokeForm != null && invokeForm.InvokeRequired) {
      args = new object[4];
      args[0] = message;
      args[1] = yesButton;
      args[2] = noButton;
      args[3] = topMost;
      del = new GenericMessageBoxBinaryDel(genericMessageBoxBinary);
      System.Windows.Forms.Form target = getWindowToInvokeFrom();
      object returned;
      if(target != null) {
        returned = target.Invoke(del, args);
      }
      else {
        throw new System.Exception("No window to invoke from");
      }
      result = (bool)returned;
    }
    else {
      Guid id = Guid.NewGuid();
      boxName = "binaryMessageBox" + id;
      box = MessageBoxExManager.CreateMessageBox(boxName);
      box.Caption = "DalnoVan";
      box.Icon = MessageBoxExIcon.Question;
      // Labels are free text, but the values are fixed at "Yes" and "No", and the result is taken
      // from the value.
      box.AddButton(yesButton, "Yes");
      box.AddButton(noButton, "No");
      box.AllowSaveResponse = false;
      box.PlayAlsertSound = false;
      box.Text = message;
      box.TopMost = topMost;
      bool answeredYes = box.Show(getWindowToShowFrom()).Equals("Yes");
      MessageBoxExManager.DeleteMessageBox(boxName);
      result = answeredYes;
    }
    return result;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool genericMessageBoxBinary(string message, string yesButton, string noButton) {
    return genericMessageBoxBinary(message, yesButton, noButton, false);
  }

  /// <summary>
  /// Plain-text convenience overload that asks for the visible main form as owner.
  /// </summary>
  public void genericMessageBox(string message) {
    genericMessageBox(message, false, false, true);
  }

  public delegate void GenericMessageBoxDelegate(string message, [MarshalAs(UnmanagedType.U1)] bool topMost, [MarshalAs(UnmanagedType.U1)] bool rtf, [MarshalAs(UnmanagedType.U1)] bool useForm);

  public void genericMessageBox(string message, [MarshalAs(UnmanagedType.U1)] bool topMost, [MarshalAs(UnmanagedType.U1)] bool rtf, [MarshalAs(UnmanagedType.U1)] bool useForm) {
    MessageBoxEx box = null;
    object[] args = null;
    GenericMessageBoxDelegate del = null;
    System.Windows.Forms.Form invokeForm = getWindowToInvokeFrom();
    if(invokeForm != null && invokeForm.InvokeRequired) {
      args = new object[4];
      args[0] = message;
      args[1] = topMost;
      args[2] = rtf;
      args[3] = useForm;
      del = new GenericMessageBoxDelegate(genericMessageBox);
      System.Windows.Forms.Form target = getWindowToInvokeFrom();
      if(target != null) {
        target.Invoke(del, args);
      }
      else {
        throw new System.Exception("No window to invoke from");
      }
    }
    else {
      box = MessageBoxExManager.GetMessageBox("genericMessageBox");
      if(rtf) {
        box.Rtf = message;
      }
      else {
        box.Text = message;
      }
      box.TopMost = topMost;
      // If useForm is false or no visible form exists, the box is shown without an owner.
      if(useForm && getWindowToShowFrom() != null) {
        box.Show(getWindowToShowFrom());
      }
      else {
        box.Show();
      }
    }
  }

  /// <summary>
  /// Tag holds the handler attached by the previous call so that it can be detached first, keeping
  /// at most one click handler from this method attached. When onClicked is null, the old handler
  /// is still removed, but Tag keeps it; removing it again later does nothing. The tip is requested
  /// for 20,000 ms.
  /// </summary>
  public void notifyBalloonTip(string title, string text, EventHandler onClicked) {
    if(notifyIcon != null) {
      if(notifyIcon.Tag != null) {
        notifyIcon.BalloonTipClicked -= (EventHandler)notifyIcon.Tag;
      }
      notifyIcon.BalloonTipText = text;
      notifyIcon.BalloonTipTitle = title;
      if(onClicked != null) {
        notifyIcon.BalloonTipClicked += onClicked;
        notifyIcon.Tag = onClicked;
      }
      notifyIcon.ShowBalloonTip(20000);
    }
  }

  /// <summary>
  /// Meant to be passed as onClicked: it uses the invoke getter rather than the show getter because
  /// the form may be hidden, then makes it visible and activates it.
  /// </summary>
  public void notifyBalloonTipHandler_showMainForm(object source, EventArgs args) {
    System.Windows.Forms.Form form = getWindowToInvokeFrom();
    if(form != null) {
      form.Visible = true;
      form.Activate();
    }
  }

  public delegate string ShowNamedMessageBoxDelegate(string name, string text, [MarshalAs(UnmanagedType.U1)] bool topMost);

  /// <summary>
  /// Fetches a box registered by name, sets TopMost from the argument each time, and replaces Text
  /// only when text is non-null so a preset message stays. It returns the chosen button's value
  /// string, for example "Yes".
  /// </summary>
  public string showNamedMessageBox(string name, string text, [MarshalAs(UnmanagedType.U1)] bool topMost) {
    object[] args = null;
    MessageBoxEx box = null;
    string result;
    ShowNamedMessageBoxDelegate del = null;
    System.Windows.Forms.Form invokeForm = getWindowToInvokeFrom();
    if(invokeForm != null && invokeForm.InvokeRequired) {
      args = new object[3];
      args[0] = name;
      args[1] = text;
      args[2] = topMost;
      del = new ShowNamedMessageBoxDelegate(showNamedMessageBox);
      System.Windows.Forms.Form target = getWindowToInvokeFrom();
      object returned;
      if(target != null) {
        returned = target.Invoke(del, args);
      }
      else {
        throw new System.Exception("No window to invoke from");
      }
      result = (string)returned;
    }
    else {
      box = MessageBoxExManager.GetMessageBox(name);
      box.TopMost = topMost;
      if(text != null) {
        box.Text = text;
      }
      result = box.Show(getWindowToShowFrom());
    }
    return result;
  }

  public string showNamedMessageBox(string name, string text) {
    return showNamedMessageBox(name, text, false);
  }

  public string showNamedMessageBox(string name) {
    return showNamedMessageBox(name, null, false);
  }

  public delegate int ShowMultipleChoicesDialogDelegate(string[] choices, string message);

  /// <summary>
  /// Returns the index or code the dialog stored in its result field, read before the dialog is
  /// disposed.
  /// </summary>
  public int showMultipleChoicesDialog(string[] choices, string message) {
    MultipleChoiceDialog dialog = null;
    object[] args = null;
    int result;
    ShowMultipleChoicesDialogDelegate del = null;
    System.Windows.Forms.Form invokeForm = getWindowToInvokeFrom();
    if(invokeForm != null && invokeForm.InvokeRequired) {
      args = new object[2];
      args[0] = choices;
      args[1] = message;
      del = new ShowMultipleChoicesDialogDelegate(showMultipleChoicesDialog);
      System.Windows.Forms.Form target = getWindowToInvokeFrom();
      object returned;
      if(target != null) {
        returned = target.Invoke(del, args);
      }
      else {
        throw new System.Exception("No window to invoke from");
      }
      result = (int)returned;
    }
    else {
      dialog = new MultipleChoiceDialog(choices, message, "DalnoVan");
      dialog.ShowDialog(getWindowToShowFrom());
      int choice = dialog.result;
      if(dialog != null) {
        dialog.Dispose();
      }
      result = choice;
    }
    return result;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public delegate bool ShowLargeFileWarnDialogDelegate(string filename, int sizeMB);

  /// <summary>
  /// Returns true only when the dialog closes with DialogResult.Yes; any other way of closing it
  /// gives false.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  public bool showLargeFileWarnDialog(string filename, int sizeMB) {
    object[] args = null;
    LargeFileSpottedForm dialog = null;
    bool result;
    System.Windows.Forms.Form invokeForm = getWindowToInvokeFrom();
    if(invokeForm != null && invokeForm.InvokeRequired) {
      args = new object[2];
      args[0] = filename;
      args[1] = sizeMB;
      ShowLargeFileWarnDialogDelegate del = new ShowLargeFileWarnDialogDelegate(showLargeFileWarnDialog);
      System.Windows.Forms.Form target = getWindowToInvokeFrom();
      object returned;
      if(target != null) {
        returned = target.Invoke(del, args);
      }
      else {
        throw new System.Exception("No window to invoke from");
      }
      result = (bool)returned;
    }
    else {
      // The signed size is cast to uint for the dialog's constructor.
      dialog = new LargeFileSpottedForm(filename, (uint)sizeMB, SystemIconList.Instance);
      bool answeredYes = dialog.ShowDialog(getWindowToShowFrom()) == System.Windows.Forms.DialogResult.Yes;
      if(dialog != null) {
        dialog.Dispose();
      }
      result = answeredYes;
    }
    return result;
  }

  public void warnAboutNotSavingPassword() {
    genericMessageBox("You have chosen not to save your password on the DalnoVan server. If you forget your password you will not be able to recover your files and " + "the server will not be able to send you a password reminder.", false, false, true);
  }

  /// <summary>
  /// Carries an id, a flag and a native callback pointer for DeleteBuddyDel; the pointer field
  /// makes that member unsafe and is not tracked by the garbage collector.
  /// </summary>
  public class DeleteBuddyInfo {

    public bool toDelete;

    public unsafe SafetyNet.BuddyBooleanCallBack* callback;

    public string id;
  }

  public delegate void DeleteBuddyDel(DeleteBuddyInfo info);

  /// <summary>
  /// Splits the native path list into files and directories, deletes them through BackupsView as
  /// WATCHED_TYPE_ORIGINALS with the visible main form as owner, and only then calls
  /// NotifyAssociationsChanged.
  /// </summary>
  public unsafe void shellDelete(SelectedPathList* files) {
    List<string> fileList = new List<string>();
    List<string> dirs = new List<string>();
    Module1.toLists(files, fileList, dirs);
    BackupsView.deleteFilesAndDirs(fileList, dirs, getWindowToShowFrom(), SafetyNet._WatchedFilesType.WATCHED_TYPE_ORIGINALS, true);
    Module1.NotifyAssociationsChanged();
  }

  /// <summary>
  /// Splits the native path list in the same way as shellDelete and passes both lists to
  /// BackupsView.restoreFilesAndDirs; unlike shellDelete, no association change is signalled
  /// afterwards.
  /// </summary>
  public unsafe void shellRollback(SelectedPathList* files) {
    List<string> fileList = new List<string>();
    List<string> dirs = new List<string>();
    Module1.toLists(files, fileList, dirs);
    string restorePath = "";
    BackupsView.restoreFilesAndDirs(fileList, dirs, getWindowToShowFrom(), restorePath, true);
  }

  public delegate void PtrDelegate(ValueType ptr, int activity);

  /// <summary>
  /// The private helpers below wrap the same checks that the public methods perform inline: find a
  /// form with a handle, or throw when none exists.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  private bool InvokeRequired() {
    System.Windows.Forms.Form form = null;
    form = getWindowToInvokeFrom();
    bool result;
    if(form != null && form.InvokeRequired) {
      result = true;
    }
    else {
      result = false;
    }
    return result;
  }

  private object Invoke(Delegate del) {
    System.Windows.Forms.Form form = null;
    form = getWindowToInvokeFrom();
    object result;
    if(form != null) {
      result = form.Invoke(del);
    }
    else {
      throw new System.Exception("No window to invoke from");
    }
    return result;
  }

  private object Invoke(Delegate del, object[] args) {
    System.Windows.Forms.Form form = null;
    form = getWindowToInvokeFrom();
    object result;
    if(form != null) {
      result = form.Invoke(del, args);
    }
    else {
      throw new System.Exception("No window to invoke from");
    }
    return result;
  }

  /// <summary>
  /// Unlike Invoke, this queues the delegate on the form's thread and returns its IAsyncResult at
  /// once, without waiting for the call to finish.
  /// </summary>
  private object BeginInvoke(Delegate del, object[] args) {
    System.Windows.Forms.Form form = null;
    form = getWindowToInvokeFrom();
    object result;
    if(form != null) {
      result = form.BeginInvoke(del, args);
    }
    else {
      throw new System.Exception("No window to invoke from");
    }
    return result;
  }
}
} // namespace FrontEnd_DotNet
