// Stand-in for the host's (Inventor's) interop types, which can't be had here: plain interfaces,
// enums and delegates with only the members that this add-in and the stand-in Inventor call.
using System.Collections;

namespace Inventor {
    public interface ApplicationAddInServer {
        void Activate(ApplicationAddInSite addInSiteObject, bool firstTime);
        void Deactivate();
        void ExecuteCommand(int commandID);
        object Automation { get; }
    }

    public interface ApplicationAddInSite { Application Application { get; } }

    public interface Application {
        CommandManager CommandManager { get; }
        UserInterfaceManager UserInterfaceManager { get; }
        int MainFrameHWND { get; }
        Document ActiveDocument { get; }
        Documents Documents { get; }
    }

    public interface Document {
        string FullFileName { get; }
        string DisplayName { get; }
        void Activate();
        File File { get; }
        DocumentsEnumerator AllReferencedDocuments { get; }
        PropertySets PropertySets { get; }
    }

    /// <summary>
    /// openVisible must be passed here, unlike Inventor's Documents.Open, where it is optional and
    /// defaults to true.
    /// </summary>
    public interface Documents : IEnumerable { Document Open(string fullFileName, bool openVisible); }

    public interface PropertySets : IEnumerable { }

    public interface PropertySet : IEnumerable { string Name { get; } }

    public interface Property {
        string Name { get; }
        object Value { get; }
    }

    public interface CommandManager { ControlDefinitions ControlDefinitions { get; } }

    public interface ControlDefinitions {
        ButtonDefinition AddButtonDefinition(string displayName, string internalName, CommandTypesEnum classification,
            string clientId, string descriptionText, string toolTipText,
            stdole.IPictureDisp standardIcon, stdole.IPictureDisp largeIcon, ButtonDisplayEnum buttonDisplay);
    }

    public delegate void ButtonExecuteHandler(NameValueMap context);
    public delegate void ButtonHelpHandler(NameValueMap context, out HandlingCodeEnum handlingCode);

    public interface ButtonDefinition {
        event ButtonExecuteHandler OnExecute;
        event ButtonHelpHandler OnHelp;
        void Delete();
    }

    public interface NameValueMap { }

    public interface UserInterfaceManager { CommandBars CommandBars { get; } }

    public interface CommandBars : IEnumerable { }

    public interface CommandBar {
        CommandBarTypeEnum Type { get; }
        CommandBarControls Controls { get; }
    }

    public interface CommandBarControls : IEnumerable {
        int Count { get; }
        /// <summary>1-based, as COM collections are.</summary>
        CommandBarControl this[int index] { get; }
        CommandBarControl AddButton(ButtonDefinition button, object before, object after, string groupId, bool beginGroup, CommandBarButtonSizeEnum size);
    }

    public interface CommandBarControl {
        string InternalName { get; }
        CommandBarControls Controls { get; }
    }

    public enum CommandTypesEnum { kApplicationCommandType }
    public enum ButtonDisplayEnum { kDisplayTextInLearningMode }
    public enum CommandBarTypeEnum { kMenuBarType }
    public enum CommandBarButtonSizeEnum { kAlwaysSmallIcons }
}

namespace stdole {
    /// <summary>
    /// Has no members in this stub, unlike stdole's IPictureDisp, which exposes the picture's
    /// Handle, Width and Height.
    /// </summary>
    public interface IPictureDisp { }
}
