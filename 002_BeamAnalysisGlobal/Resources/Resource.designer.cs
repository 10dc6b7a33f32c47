// Made from the resource files under Resources/ (layout, menu, values, drawable), as aapt would:
// one constant per resource, grouped by kind. The numbers Database.TrialAndTerms.cs names literally keep their
// values (layout TermsOfUseDialog, style AppTheme_Dialog_AlertStyle, ids txtTermsInfo to txtAcceptTerms).

namespace BeamAnalysisGlobal
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int icon = 2130837504; // 0x7f020000
            public const int Icon_Analysis = 2130837505; // 0x7f020001
            public const int Icon_Calculator = 2130837506; // 0x7f020002
            public const int Icon_Done = 2130837507; // 0x7f020003
            public const int Icon_Edit = 2130837508; // 0x7f020004
            public const int OuterDialog = 2130837509; // 0x7f020005
        }

        public partial class Layout
        {
            public const int AlertDialog = 2130903040; // 0x7f030000
            public const int color_spin_list = 2130903041; // 0x7f030001
            public const int content_edit_spans = 2130903042; // 0x7f030002
            public const int ContentFragment = 2130903043; // 0x7f030003
            public const int Dialog_DeflectionScale = 2130903044; // 0x7f030004
            public const int Dialog_DisplayMenu_02 = 2130903045; // 0x7f030005
            public const int Dialog_DisplayMenu_03 = 2130903046; // 0x7f030006
            public const int Dialog_DisplayMenu_04 = 2130903047; // 0x7f030007
            public const int Dialog_DisplayMenu_05 = 2130903048; // 0x7f030008
            public const int Dialog_DisplayMenu_06 = 2130903049; // 0x7f030009
            public const int Dialog_Tips = 2130903050; // 0x7f03000a
            public const int Edit_Loading_View = 2130903051; // 0x7f03000b
            public const int editbeam_tab_view = 2130903052; // 0x7f03000c
            public const int faq_screen = 2130903053; // 0x7f03000d
            public const int faq_topic_item = 2130903054; // 0x7f03000e
            public const int global_SpinnerStyle = 2130903055; // 0x7f03000f
            public const int HeadersListDialog = 2130903056; // 0x7f030010
            public const int ItemMessage = 2130903057; // 0x7f030011
            public const int Layout_Main = 2130903058; // 0x7f030012
            public const int RegisterDialog = 2130903059; // 0x7f030013
            public const int select_dialog_item_material = 2130903060; // 0x7f030014
            public const int Services_AdjustValue = 2130903061; // 0x7f030015
            public const int settings_layout = 2130903062; // 0x7f030016
            public const int simple_list_item_1 = 2130903063; // 0x7f030017
            public const int Spin_DropDownItem = 2130903064; // 0x7f030018
            public const int spinner_layout = 2130903065; // 0x7f030019
            public const int SplashScreen = 2130903066; // 0x7f03001a
            public const int spnr_item = 2130903067; // 0x7f03001b
            public const int TermsOfUseDialog = 2130903098; // 0x7f03003a
            public const int TextViewerDialog = 2130903068; // 0x7f03001c
            public const int UnlockAdvertDialog = 2130903069; // 0x7f03001d
            public const int UnlockAppDialog = 2130903070; // 0x7f03001e
            public const int view_editor_support = 2130903071; // 0x7f03001f
            public const int ViewerMatrixFragment = 2130903072; // 0x7f030020
            public const int ViewerReportFragment = 2130903073; // 0x7f030021
            public const int ViewerScreen = 2130903074; // 0x7f030022
            public const int vw_frag_EditLoadcase = 2130903075; // 0x7f030023
        }

        public partial class Dimension
        {
            public const int KeyValueCellPadding = 2131034112; // 0x7f050000
        }

        public partial class String
        {
            public const int app_name = 2131099648; // 0x7f060000
            public const int CloseMenu = 2131099649; // 0x7f060001
            public const int OpenMenu = 2131099650; // 0x7f060002
        }

        public partial class Style
        {
            public const int AlertUserInput = 2131165184; // 0x7f070000
            public const int AppSplashTheme = 2131165185; // 0x7f070001
            public const int AppTheme = 2131165186; // 0x7f070002
            public const int AppTheme_Dialog_AlertStyle = 2131165547; // 0x7f07016b
            public const int DialogTheme = 2131165187; // 0x7f070003
        }

        public partial class Id
        {
            public const int ActionBarToolbar = 2131296256; // 0x7f090000
            public const int ActionButtonProgress = 2131296257; // 0x7f090001
            public const int AdLayout = 2131296258; // 0x7f090002
            public const int AdView = 2131296259; // 0x7f090003
            public const int agreeTermsContainer = 2131296530; // 0x7f090112
            public const int body_title = 2131296260; // 0x7f090004
            public const int btnShowActivateInfo = 2131296261; // 0x7f090005
            public const int btnShowAppID = 2131296262; // 0x7f090006
            public const int btnShowAppPrice = 2131296263; // 0x7f090007
            public const int btnShowContactNo = 2131296264; // 0x7f090008
            public const int btnShowEmailAddress = 2131296265; // 0x7f090009
            public const int btnShowLocation = 2131296266; // 0x7f09000a
            public const int btnShowUserName = 2131296267; // 0x7f09000b
            public const int btnShowVendorID = 2131296268; // 0x7f09000c
            public const int buttonMore = 2131296269; // 0x7f09000d
            public const int buttonUseCriticalValues = 2131296270; // 0x7f09000e
            public const int buttonValue1 = 2131296271; // 0x7f09000f
            public const int buttonValue2 = 2131296272; // 0x7f090010
            public const int buttonValue3 = 2131296273; // 0x7f090011
            public const int buttonValue4 = 2131296274; // 0x7f090012
            public const int CalculatorMenu_ClearResults = 2131296275; // 0x7f090013
            public const int CalculatorMenu_ForceCalc = 2131296276; // 0x7f090014
            public const int CalculatorMenu_HTMLReport = 2131296277; // 0x7f090015
            public const int CalculatorMenu_MatrixOutput = 2131296278; // 0x7f090016
            public const int CalculatorMenu_TryPro = 2131296279; // 0x7f090017
            public const int chkAgreeTerms = 2131296531; // 0x7f090113
            public const int ClosePanel = 2131296280; // 0x7f090018
            public const int ContentContainer = 2131296281; // 0x7f090019
            public const int DeleteButton = 2131296282; // 0x7f09001a
            public const int Dialog_DispMenu_02_00 = 2131296283; // 0x7f09001b
            public const int Dialog_DispMenu_02_01 = 2131296284; // 0x7f09001c
            public const int Dialog_DispMenu_02_02 = 2131296285; // 0x7f09001d
            public const int Dialog_DispMenu_02_03 = 2131296286; // 0x7f09001e
            public const int Dialog_DispMenu_02_04 = 2131296287; // 0x7f09001f
            public const int Dialog_DispMenu_02_05 = 2131296288; // 0x7f090020
            public const int Dialog_DispMenu_02_06 = 2131296289; // 0x7f090021
            public const int Dialog_DispMenu_02_07 = 2131296290; // 0x7f090022
            public const int Dialog_DispMenu_03_00 = 2131296291; // 0x7f090023
            public const int Dialog_DispMenu_03_01 = 2131296292; // 0x7f090024
            public const int Dialog_DispMenu_03_02 = 2131296293; // 0x7f090025
            public const int Dialog_DispMenu_03_04 = 2131296294; // 0x7f090026
            public const int Dialog_DispMenu_03_07 = 2131296295; // 0x7f090027
            public const int Dialog_DispMenu_03_08 = 2131296296; // 0x7f090028
            public const int Dialog_DispMenu_03_10 = 2131296297; // 0x7f090029
            public const int Dialog_DispMenu_03_11 = 2131296298; // 0x7f09002a
            public const int Dialog_DispMenu_03_12 = 2131296299; // 0x7f09002b
            public const int Dialog_DispMenu_04_00 = 2131296300; // 0x7f09002c
            public const int Dialog_DispMenu_04_01 = 2131296301; // 0x7f09002d
            public const int Dialog_DispMenu_04_02 = 2131296302; // 0x7f09002e
            public const int Dialog_DispMenu_04_03 = 2131296303; // 0x7f09002f
            public const int Dialog_DispMenu_04_05 = 2131296304; // 0x7f090030
            public const int Dialog_DispMenu_04_06 = 2131296305; // 0x7f090031
            public const int Dialog_DispMenu_04_07 = 2131296306; // 0x7f090032
            public const int Dialog_DispMenu_05_00 = 2131296307; // 0x7f090033
            public const int Dialog_DispMenu_05_02 = 2131296308; // 0x7f090034
            public const int Dialog_DispMenu_05_03 = 2131296309; // 0x7f090035
            public const int Dialog_DispMenu_05_04 = 2131296310; // 0x7f090036
            public const int Dialog_DispMenu_06_00 = 2131296311; // 0x7f090037
            public const int Dialog_DispMenu_06_01 = 2131296312; // 0x7f090038
            public const int Dialog_DispMenu_06_02 = 2131296313; // 0x7f090039
            public const int Dialog_DispMenu_06_03 = 2131296314; // 0x7f09003a
            public const int Dialog_DispMenu_06_04 = 2131296315; // 0x7f09003b
            public const int Dialog_DispMenu_06_05 = 2131296316; // 0x7f09003c
            public const int Dialog_DispMenu_06_06 = 2131296317; // 0x7f09003d
            public const int Dialog_DispMenu_06_07 = 2131296318; // 0x7f09003e
            public const int Dialog_DispMenu_06_08 = 2131296319; // 0x7f09003f
            public const int Dialog_DispScale_ScaleBar = 2131296320; // 0x7f090040
            public const int Dialog_DispScale_ScaleValue = 2131296321; // 0x7f090041
            public const int Dialog_Tips_BackButton = 2131296322; // 0x7f090042
            public const int Dialog_Tips_CheckBox = 2131296323; // 0x7f090043
            public const int Dialog_Tips_CloseButton = 2131296324; // 0x7f090044
            public const int Dialog_Tips_NextButton = 2131296325; // 0x7f090045
            public const int Dialog_Tips_TextView = 2131296326; // 0x7f090046
            public const int Dialog_Tips_Title = 2131296327; // 0x7f090047
            public const int DisplayMenu_Copy = 2131296328; // 0x7f090048
            public const int DisplayMenu_Export = 2131296329; // 0x7f090049
            public const int DisplayMenu_Print = 2131296330; // 0x7f09004a
            public const int Edit_Loading_AngleField = 2131296331; // 0x7f09004b
            public const int Edit_Loading_AngleHint = 2131296332; // 0x7f09004c
            public const int Edit_Loading_Button_Delete = 2131296333; // 0x7f09004d
            public const int Edit_Loading_Button_New = 2131296334; // 0x7f09004e
            public const int Edit_Loading_FlipUVLValues = 2131296335; // 0x7f09004f
            public const int Edit_Loading_LengthField = 2131296336; // 0x7f090050
            public const int Edit_Loading_LengthHint = 2131296337; // 0x7f090051
            public const int Edit_Loading_LoadValue2Field = 2131296338; // 0x7f090052
            public const int Edit_Loading_LoadValue2Hint = 2131296339; // 0x7f090053
            public const int Edit_Loading_LoadValue2Title = 2131296340; // 0x7f090054
            public const int Edit_Loading_LoadValueField = 2131296341; // 0x7f090055
            public const int Edit_Loading_LoadValueHint = 2131296342; // 0x7f090056
            public const int Edit_Loading_LoadValueTitle = 2131296343; // 0x7f090057
            public const int Edit_Loading_Panel_2ndLoadValue = 2131296344; // 0x7f090058
            public const int Edit_Loading_Panel_Angle = 2131296345; // 0x7f090059
            public const int Edit_Loading_Panel_Direction = 2131296346; // 0x7f09005a
            public const int Edit_Loading_Panel_Length = 2131296347; // 0x7f09005b
            public const int Edit_Loading_Panel_Position = 2131296348; // 0x7f09005c
            public const int Edit_Loading_Panel_StartPoint = 2131296349; // 0x7f09005d
            public const int Edit_Loading_PositionField = 2131296350; // 0x7f09005e
            public const int Edit_Loading_PositionHint = 2131296351; // 0x7f09005f
            public const int Edit_Loading_SelectDirectionField = 2131296352; // 0x7f090060
            public const int Edit_Loading_SelectDirectionHint = 2131296353; // 0x7f090061
            public const int Edit_Loading_SelectLoadField = 2131296354; // 0x7f090062
            public const int Edit_Loading_SelectLoadHint = 2131296355; // 0x7f090063
            public const int Edit_Loading_SelectTypeField = 2131296356; // 0x7f090064
            public const int Edit_Loading_SelectTypeHint = 2131296357; // 0x7f090065
            public const int Edit_Loading_StartPointField = 2131296358; // 0x7f090066
            public const int Edit_Loading_StartPointHint = 2131296359; // 0x7f090067
            public const int Edit_Loading_TargetEdges = 2131296360; // 0x7f090068
            public const int Edit_Loading_TargetEdgesHint = 2131296361; // 0x7f090069
            public const int editbeam_control_Afactor_hint = 2131296362; // 0x7f09006a
            public const int editbeam_control_determinacy_hint = 2131296363; // 0x7f09006b
            public const int editbeam_control_Efactor_hint = 2131296364; // 0x7f09006c
            public const int editbeam_control_Ifactor_hint = 2131296365; // 0x7f09006d
            public const int editbeam_control_length_hint = 2131296366; // 0x7f09006e
            public const int editbeam_control_liveloadselect_hint = 2131296367; // 0x7f09006f
            public const int editbeam_control_otherdeadload_hint = 2131296368; // 0x7f090070
            public const int editbeam_control_selfweight_hint = 2131296369; // 0x7f090071
            public const int editbeam_control_totaldeadload_hint = 2131296370; // 0x7f090072
            public const int editbeam_control_totalliveload_hint = 2131296371; // 0x7f090073
            public const int editbeam_control_ultimateload_hint = 2131296372; // 0x7f090074
            public const int editbeam_control_unitweight_hint = 2131296373; // 0x7f090075
            public const int editbeam_desc_determinacy = 2131296374; // 0x7f090076
            public const int editbeam_info_length = 2131296375; // 0x7f090077
            public const int editbeam_info_selfweight = 2131296376; // 0x7f090078
            public const int editbeam_info_totaldeadload = 2131296377; // 0x7f090079
            public const int editbeam_info_ultimateload = 2131296378; // 0x7f09007a
            public const int editbeam_input_Afactor = 2131296379; // 0x7f09007b
            public const int editbeam_input_autoloadcasegenerate = 2131296380; // 0x7f09007c
            public const int editbeam_input_breadth = 2131296381; // 0x7f09007d
            public const int editbeam_input_depth = 2131296382; // 0x7f09007e
            public const int editbeam_input_Efactor = 2131296383; // 0x7f09007f
            public const int editbeam_input_Ifactor = 2131296384; // 0x7f090080
            public const int editbeam_input_name = 2131296385; // 0x7f090081
            public const int editbeam_input_otherdeadload = 2131296386; // 0x7f090082
            public const int editbeam_input_spancount = 2131296387; // 0x7f090083
            public const int editbeam_input_totalliveload = 2131296388; // 0x7f090084
            public const int editbeam_input_unitweight = 2131296389; // 0x7f090085
            public const int editbeam_liveloadselect_panel = 2131296390; // 0x7f090086
            public const int editbeam_otherdeadload_panel = 2131296391; // 0x7f090087
            public const int editbeam_select_liveload = 2131296392; // 0x7f090088
            public const int editbeam_select_type = 2131296393; // 0x7f090089
            public const int editbeam_totaldeadload_panel = 2131296394; // 0x7f09008a
            public const int editbeam_totalliveload_panel = 2131296395; // 0x7f09008b
            public const int editbeam_ultimateload_panel = 2131296396; // 0x7f09008c
            public const int EditTab_AddButton = 2131296397; // 0x7f09008d
            public const int EditTab_ApplyButton = 2131296398; // 0x7f09008e
            public const int EditTab_DeleteButton = 2131296399; // 0x7f09008f
            public const int EditTabLayout = 2131296400; // 0x7f090090
            public const int EditTabs = 2131296401; // 0x7f090091
            public const int Enabled_TB_CS = 2131296402; // 0x7f090092
            public const int FAQContentList = 2131296403; // 0x7f090093
            public const int FAQTopicList = 2131296404; // 0x7f090094
            public const int fmvm_body = 2131296405; // 0x7f090095
            public const int fmvm_help_a = 2131296406; // 0x7f090096
            public const int fmvm_help_b = 2131296407; // 0x7f090097
            public const int fmvm_hide_more_options = 2131296408; // 0x7f090098
            public const int fmvm_loadcase_selector = 2131296409; // 0x7f090099
            public const int fmvm_matrix_selector = 2131296410; // 0x7f09009a
            public const int fmvm_options_body = 2131296411; // 0x7f09009b
            public const int fmvm_show_more_options = 2131296412; // 0x7f09009c
            public const int fvr_defl_body = 2131296413; // 0x7f09009d
            public const int fvr_defl_slope = 2131296414; // 0x7f09009e
            public const int fvr_help = 2131296415; // 0x7f09009f
            public const int fvr_hide_more_options = 2131296416; // 0x7f0900a0
            public const int fvr_loadcase_selector = 2131296417; // 0x7f0900a1
            public const int fvr_precision = 2131296418; // 0x7f0900a2
            public const int fvr_precision_body = 2131296419; // 0x7f0900a3
            public const int fvr_show_more_options = 2131296420; // 0x7f0900a4
            public const int fvr_span_values = 2131296421; // 0x7f0900a5
            public const int fvr_span_values_body = 2131296422; // 0x7f0900a6
            public const int indicatorChecking = 2131296423; // 0x7f0900a7
            public const int indicatorWorking = 2131296424; // 0x7f0900a8
            public const int inputValue = 2131296425; // 0x7f0900a9
            public const int itemcontainer = 2131296426; // 0x7f0900aa
            public const int layIndent = 2131296427; // 0x7f0900ab
            public const int layItemView = 2131296428; // 0x7f0900ac
            public const int LayoutActionButton = 2131296429; // 0x7f0900ad
            public const int LayoutActionButton_Add = 2131296430; // 0x7f0900ae
            public const int LayoutActionButton_Analysis = 2131296431; // 0x7f0900af
            public const int LayoutActionButton_Edit = 2131296432; // 0x7f0900b0
            public const int LayoutActionButton_Loadcase = 2131296433; // 0x7f0900b1
            public const int LayoutActionButton_Remove = 2131296434; // 0x7f0900b2
            public const int LayoutTabPager = 2131296435; // 0x7f0900b3
            public const int LayoutTabs = 2131296436; // 0x7f0900b4
            public const int listHeaders = 2131296437; // 0x7f0900b5
            public const int MainLayout = 2131296438; // 0x7f0900b6
            public const int manualContainer = 2131296439; // 0x7f0900b7
            public const int MenuButton_ClearResults = 2131296440; // 0x7f0900b8
            public const int MenuButton_ContactUs = 2131296441; // 0x7f0900b9
            public const int MenuButton_EndTip = 2131296442; // 0x7f0900ba
            public const int MenuButton_ExportCopy = 2131296443; // 0x7f0900bb
            public const int MenuButton_Extra = 2131296444; // 0x7f0900bc
            public const int MenuButton_FAQ = 2131296445; // 0x7f0900bd
            public const int MenuButton_FAQ2 = 2131296446; // 0x7f0900be
            public const int MenuButton_ForceCalc = 2131296447; // 0x7f0900bf
            public const int MenuButton_HTMLOutput = 2131296448; // 0x7f0900c0
            public const int MenuButton_MatrixOutput = 2131296449; // 0x7f0900c1
            public const int MenuButton_NewProject = 2131296450; // 0x7f0900c2
            public const int MenuButton_News = 2131296451; // 0x7f0900c3
            public const int MenuButton_OpenProject = 2131296452; // 0x7f0900c4
            public const int MenuButton_SaveProject = 2131296453; // 0x7f0900c5
            public const int MenuButton_SendBugReport = 2131296454; // 0x7f0900c6
            public const int MenuButton_Settings = 2131296455; // 0x7f0900c7
            public const int MenuButton_ShowCalculator = 2131296456; // 0x7f0900c8
            public const int MenuViewScreen_Save = 2131296457; // 0x7f0900c9
            public const int NavigationViewMenu = 2131296458; // 0x7f0900ca
            public const int NewButton = 2131296459; // 0x7f0900cb
            public const int optionsBox = 2131296460; // 0x7f0900cc
            public const int outputValue1 = 2131296461; // 0x7f0900cd
            public const int outputValue2 = 2131296462; // 0x7f0900ce
            public const int outputValue3 = 2131296463; // 0x7f0900cf
            public const int outputValue4 = 2131296464; // 0x7f0900d0
            public const int progressBar = 2131296465; // 0x7f0900d1
            public const int resetPaymentContainer = 2131296466; // 0x7f0900d2
            public const int rpt_report = 2131296467; // 0x7f0900d3
            public const int ScrollView = 2131296468; // 0x7f0900d4
            public const int SelectSupportField = 2131296469; // 0x7f0900d5
            public const int SelectSupportHint = 2131296470; // 0x7f0900d6
            public const int SelectTypeField = 2131296471; // 0x7f0900d7
            public const int SelectTypeHint = 2131296472; // 0x7f0900d8
            public const int SelectValue2_CB_S = 2131296473; // 0x7f0900d9
            public const int SelectValue2_Hint = 2131296474; // 0x7f0900da
            public const int SelectValue3_CB_S = 2131296475; // 0x7f0900db
            public const int SelectValue3_Hint = 2131296476; // 0x7f0900dc
            public const int SelectValue_CB_S = 2131296477; // 0x7f0900dd
            public const int SelectValue_Hint = 2131296478; // 0x7f0900de
            public const int settingsListView = 2131296479; // 0x7f0900df
            public const int SpanFragment_AFactor = 2131296480; // 0x7f0900e0
            public const int SpanFragment_EFactor = 2131296481; // 0x7f0900e1
            public const int SpanFragment_HINT_AFactor = 2131296482; // 0x7f0900e2
            public const int SpanFragment_HINT_EFactor = 2131296483; // 0x7f0900e3
            public const int SpanFragment_HINT_IFactor = 2131296484; // 0x7f0900e4
            public const int SpanFragment_HINT_SelectSpan = 2131296485; // 0x7f0900e5
            public const int SpanFragment_HINT_SpanLeftEndType = 2131296486; // 0x7f0900e6
            public const int SpanFragment_HINT_SpanLength = 2131296487; // 0x7f0900e7
            public const int SpanFragment_HINT_SpanRightEndType = 2131296488; // 0x7f0900e8
            public const int SpanFragment_IFactor = 2131296489; // 0x7f0900e9
            public const int SpanFragment_LeftSpanEndType = 2131296490; // 0x7f0900ea
            public const int SpanFragment_RightSpanEndType = 2131296491; // 0x7f0900eb
            public const int SpanFragment_SelectSpan = 2131296492; // 0x7f0900ec
            public const int SpanFragment_SpanLength = 2131296493; // 0x7f0900ed
            public const int SupportDetailsField = 2131296494; // 0x7f0900ee
            public const int TBValue_Hint = 2131296495; // 0x7f0900ef
            public const int TBValue_NF = 2131296496; // 0x7f0900f0
            public const int Toolbar = 2131296497; // 0x7f0900f1
            public const int tvItemName = 2131296498; // 0x7f0900f2
            public const int txtAcceptTerms = 2131296533; // 0x7f090115
            public const int txtAccountName = 2131296499; // 0x7f0900f3
            public const int txtAccountNo = 2131296500; // 0x7f0900f4
            public const int txtActivateInfo = 2131296501; // 0x7f0900f5
            public const int txtAlert = 2131296502; // 0x7f0900f6
            public const int txtAppID = 2131296503; // 0x7f0900f7
            public const int txtAppPrice = 2131296504; // 0x7f0900f8
            public const int txtBankName = 2131296505; // 0x7f0900f9
            public const int txtCheckCode = 2131296506; // 0x7f0900fa
            public const int txtCodeInfo = 2131296507; // 0x7f0900fb
            public const int txtIndicatorTitle = 2131296508; // 0x7f0900fc
            public const int txtInfo = 2131296509; // 0x7f0900fd
            public const int txtPayInfo = 2131296510; // 0x7f0900fe
            public const int txtTerms = 2131296529; // 0x7f090111
            public const int txtTermsInfo = 2131296528; // 0x7f090110
            public const int txtUserEmail = 2131296511; // 0x7f0900ff
            public const int txtUserLocation = 2131296512; // 0x7f090100
            public const int txtUserName = 2131296513; // 0x7f090101
            public const int txtUserVendorID = 2131296514; // 0x7f090102
            public const int txtVendorID = 2131296515; // 0x7f090103
            public const int txtVendorInfo = 2131296516; // 0x7f090104
            public const int txtVendorName = 2131296517; // 0x7f090105
            public const int txtVerify = 2131296518; // 0x7f090106
            public const int UpSlidingLayout = 2131296519; // 0x7f090107
            public const int vendorContainer = 2131296520; // 0x7f090108
        }

        public partial class Menu
        {
            public const int CalculatorMenu = 2131361792; // 0x7f0a0000
            public const int DisplayMenu_ExportCopy = 2131361793; // 0x7f0a0001
            public const int NavigationMenu = 2131361794; // 0x7f0a0002
            public const int OptionsMenu = 2131361795; // 0x7f0a0003
            public const int ToolMenu = 2131361796; // 0x7f0a0004
            public const int ViewerScreenMenu = 2131361797; // 0x7f0a0005
        }
    }
}
