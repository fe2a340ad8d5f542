// Stands in for the SolidWorks API constants (SolidWorks.Interop.swconst): the enums and values the
// PRIRALIA SolidWorks add-in (005) uses. swAttributeEntityState_e and swCalloutTargetStyles_e are
// not public under these names; the stand-in picks their values.
namespace SolidWorks.Interop.swconst
{
    public enum swAnnotationType_e
    {
        swNote = 6
    }

    public enum swAnnotationVisibilityState_e
    {
        swAnnotationVisible = 1,
        swAnnotationHalfHidden = 2,
        swAnnotationHidden = 3
    }

    public enum swAttributeEntityState_e
    {
        swIsEntityInvalid = 0,
        swIsEntitySuppressed = 1,
        swIsEntityHidden = 2,
        swIsEntityDeleted = 3
    }

    public enum swCalloutTargetStyles_e
    {
        swCalloutTargetStyles_EndArrow = 0
    }

    public enum swDeleteSelectionOptions_e
    {
        swDelete_Children = 1,
        swDelete_Absorbed = 2
    }

    public enum swDocumentTypes_e
    {
        swDocNONE = 0,
        swDocPART = 1,
        swDocASSEMBLY = 2,
        swDocDRAWING = 3
    }

    public enum swInConfigurationOpts_e
    {
        swThisConfiguration = 1,
        swAllConfiguration = 2,
        swSpecifyConfiguration = 3
    }

    public enum swLeaderStyle_e
    {
        swNO_LEADER = 0,
        swSTRAIGHT = 1,
        swBENT = 2
    }

    public enum swLengthUnit_e
    {
        swMM = 0,
        swCM = 1,
        swMETER = 2,
        swINCHES = 3,
        swFEET = 4
    }

    public enum swManipulatorType_e
    {
        swTriadManipulator = 0,
        swDragArrowManipulator = 1
    }

    public enum swMessageBoxBtn_e
    {
        swMbAbortRetryIgnore = 1,
        swMbOk = 2,
        swMbOkCancel = 3
    }

    public enum swMessageBoxIcon_e
    {
        swMbWarning = 1,
        swMbInformation = 2,
        swMbQuestion = 3,
        swMbStop = 4
    }

    public enum swNotifyEntityType_e
    {
        swNotifyFeature = 3
    }

    public enum swParamType_e
    {
        swParamTypeDouble = 0,
        swParamTypeString = 1,
        swParamTypeInteger = 2
    }

    /// <summary>
    /// SolidWorks numbers the selection types that are left out here (5 to 7, 9 to 14, 16 to 21) as
    /// well, so a type code that SolidWorks returns may have no name in this enum.
    /// </summary>
    public enum swSelectType_e
    {
        swSelNOTHING = 0,
        swSelEDGES = 1,
        swSelFACES = 2,
        swSelVERTICES = 3,
        swSelDATUMPLANES = 4,
        swSelATTRIBUTES = 8,
        swSelNOTES = 15,
        swSelBODYFEATURES = 22
    }

    public enum swTempBodySelectOptions_e
    {
        swTempBodySelectOptionNone = 0
    }
}
