/*
 * Builds the app's help content as a dictionary that maps numbered category titles to lists of
 * question-and-answer entries. CompileFAQs creates the dictionary and then handles each category
 * the same way. It assigns the category title to one shared key variable, adds an empty list under
 * that key, and appends FAQQuestion objects to the list through the key. Every append goes through
 * the most recently assigned key, so a category line must come before its questions. Each answer
 * is joined from string literals, with Utility.PARAGRAPH placed between paragraphs, and the
 * finished dictionary is returned to the caller.
 */
using System.Collections.Generic;

namespace BeamAnalysisGlobal
{
    using static Utility;

    static partial class Database
    {
        /// <summary>
        /// Each call returns a newly built dictionary and caches nothing, so a caller owns the
        /// result and can change it without affecting later calls. Seven categories are added, each
        /// with its own list. Dictionary.Add throws ArgumentException when a key repeats, so every
        /// category title, including its number prefix, must stay distinct. A FAQs[key] lookup
        /// throws KeyNotFoundException if its list has not been added yet.
        /// </summary>
        static Dictionary<string, List<FAQQuestion>> CompileFAQs()
        {
            // The Utility separators are read into locals. PARAGRAPH is the value joined between
            // the paragraphs of every multi-paragraph answer below. These are locals, not
            // constants, so each answer string is concatenated at run time whenever this method
            // runs.
            var NEWLINE = Utility.NEWLINE;
            var PARAGRAPH = Utility.PARAGRAPH;
            // This is the padding placed between a category's number and its title. For example,
            // the first key traces to "1." followed by these six spaces and then "Getting
            // Started". Changing this string changes all seven keys, so any lookup by full key
            // text must use the same padding.
            var t = "      ";
            // Holds the title of the category being filled. Each category block reassigns it, and
            // every later FAQs[key].Add appends to that category's list until the next
            // reassignment.
            string key = "";

            // Maps each numbered category title to its list of questions. Within a list, entries
            // stay in the order their Add calls appear below.
            var FAQs = new Dictionary<string, List<FAQQuestion>>();

            // The assignment and the Add sit on one line, so the key and its empty list always
            // appear together. Without the Add, the FAQs[key] calls that follow would throw
            // KeyNotFoundException. A second Add with the same title would throw
            // ArgumentException.
            key = "1." + t + "Getting Started"; FAQs.Add(key, new List<FAQQuestion>());

            // Each FAQQuestion gets an integer, the question text and the answer text. In this
            // category the integers run from 1 to 9 in the order of addition. The answer names
            // other categories by their title text, Creating Beams and Managing Loadcases, which
            // match the keys below without the number prefix. If a category is renamed, the
            // cross-references must be edited by hand.
            FAQs[key].Add(new FAQQuestion(1, "How do I get started?",
                "You should first define your beam structure by specifying " +
                "its properties such as the number of beam spans (or segments), span lengths, supports etc." + PARAGRAPH +
                "Tap the red button at the bottom right corner of your screen and select Add/Edit Beam to get going. " +
                "When you have finished defining your beam, you can then create loadcases for it." + PARAGRAPH +
                "See the topics: Creating Beams and Managing Loadcases to learn more."));

            // The answer fragments are joined with +, so each literal carries its own space at a
            // boundary. Here "tapping " ends with the space that separates it from "and sliding"
            // on the next line. If such a space is dropped, two words run together in the joined
            // text.
            FAQs[key].Add(new FAQQuestion(2, "The beam diagrams appear too small on screen. Can I zoom in and out?",
             "Yes, you can zoom in and out (and also pan) in the same way you do when viewing photos in your android device." + PARAGRAPH +
             "Simply pinch your fingers to zoom in or push them apart to zoom out. You can also pan the drawings in any direction by tapping " +
             "and sliding your finger across the screen." + PARAGRAPH +
             "Double tapping the screen will automatically zoom out so all of the drawing appears within screen."));

            // This answer has two paragraphs joined by a single PARAGRAPH. The settings route it
            // describes, through the options menu and Settings, is repeated word for word in
            // category 2 entry 7. Both texts would need to change together if that menu path
            // changes.
            FAQs[key].Add(new FAQQuestion(3, "Can I change the appearance of drawings and workspace?",
             "Yes. The diagrams are fully customizable. You can adjust the size or scale of beam supports, load items, dimensions, text, grid spacing etc. " +
             "You can also change the colors used in drawing these items as well as the background color." + PARAGRAPH +
             "These changes can be made from the app settings. To get going, choose Settings from the options menu that appears when you tap the options " +
             "menu icon (3 vertical dots) on the top right corner of your screen."));

            // The joining space may sit at the start of the next literal instead of the end of the
            // previous one, as " These names" and " all the beams" show. Either placement works,
            // as long as exactly one side of each join carries the space.
            FAQs[key].Add(new FAQQuestion(4, "Is it possible to work on several beams concurrently or am I limited to a single beam at a time?",
             "You can create as many beams as you want and you can switch between them at any time by selecting the beam name shown at the top of the workspace or draw area." +
             " These names are generated automatically whenever you add a new beam to your project but can be changed according to your preferences." + PARAGRAPH +
             "While a project may contain many beams, you can only work on a beam at a time (i.e. the currently selected beam). However, you can perform structural analysis on" +
             " all the beams in your project with just a single click." + PARAGRAPH +
             "See the topic: Creating Beams to learn more."));

            // This answer has three paragraphs and two PARAGRAPH joins. Each paragraph sits in its
            // own literal, so removing a paragraph means removing one literal together with one of
            // the PARAGRAPH joins beside it.
            FAQs[key].Add(new FAQQuestion(5, "Can I save my work to a file so I can continue from where I stopped at another time?",
             "Sure. You can save your work to a project file that contains all the beams you have created/edited as well as the data generated from structural analysis." + PARAGRAPH +
             "You may save your work anywhere in your device's storage to open and continue at a later date." + PARAGRAPH +
             "The project files are light-weight and can readily be shared across devices and used in other devices that have the app installed."));

            // The answer names the Save, Open and New items of the project menu as plain literals.
            // Nothing here reads those labels from elsewhere, so the text only changes when it is
            // edited.
            FAQs[key].Add(new FAQQuestion(6, "How do I save my work?",
             "Tap the icon at the top left corner of your screen (just before the app title) to pull out the project menu. You can also pull out the project " +
             "menu by swiping your finger across the screen from left to right." + PARAGRAPH +
             "Choose Save to open the system file manager so you can select any location in your device storage to save your work." + PARAGRAPH +
             "Note also that you can tap Open to load a previously saved project file or tap New to start a new/unsaved project."));

            // A similar copy-and-paste question is added again as entry 8 of Creating Beams. The
            // two are separate objects in separate lists, so editing one answer leaves the other
            // unchanged.
            FAQs[key].Add(new FAQQuestion(7, "Can I copy and paste?",
             "Yes. You can copy and paste beams. Copy and paste is a quick way to add new beams to a project." + PARAGRAPH +
             "Tap the share icon (i.e. a ring icon) at the top right corner of the screen and select Copy Beam to copy the currently displayed beam to the clipboard." + PARAGRAPH +
             "Tap the same icon and select Paste to add the copied beam to the project." + PARAGRAPH +
             "Using this method, you can very quickly add new beams (duplicates of the copied beam) to a project which you can later edit individually."));

            // The answer gives two routes to analysis: the current beam through the red button,
            // and all beams through Start Analysis in the project menu. It points to the
            // Performing Structural Analysis category, whose entries 1 and 2 repeat those routes.
            FAQs[key].Add(new FAQQuestion(8, "How do I perform structural analysis on the beams I have created?",
             "Tap the red button at the bottom right corner of your screen and select Analyze this Beam to perform structural analysis on the currently displayed beam only." + PARAGRAPH +
             "You can perform analysis on all beams with just a single tap by selecting Start Analysis from the project menu." + PARAGRAPH +
             "See the topic: Performing Structural Analysis to learn more."));

            // This is the last entry of the first category. Once key is reassigned on the next
            // block, FAQs[key] no longer reaches this list, although the list stays in the
            // dictionary.
            FAQs[key].Add(new FAQQuestion(9, "Why am I unable to perform structural analysis on multi-span beams?",
                "This is because you are running the free version of the app which is limited to single-span beams only." + PARAGRAPH +
                "You can remove this limitation by making a small payment to purchase the app and recieve an unlock code." + PARAGRAPH +
                "See Buy Now! in the options menu to find out how or visit the Google Play store to learn more."));

            // Starts the second category. Reassigning key here is what sends the following Add
            // calls to a new list, and the Getting Started list stays as it was. The key traces to
            // "2." plus the six-space padding plus "Creating Beams".
            key = "2." + t + "Creating Beams"; FAQs.Add(key, new List<FAQQuestion>());

            // Numbering restarts at 1 in each category, so the integer alone does not identify an
            // entry across the whole dictionary. The category key together with the integer does,
            // because no category here repeats an integer. This answer joins three paragraphs, and
            // the third ends in a literal with no trailing separator.
            FAQs[key].Add(new FAQQuestion(1, "How can I create new beams?",
                "You can create or add new beams to your project in several ways. The following describes the primary method for adding new beams." + PARAGRAPH +
                "Tap the red button at the bottom right corner of your screen and select Add/Edit Beam to open the beam edit panel. The properties " +
                "displayed in the edit panel (under the headings:- BEAM, SPAN and SUPPORT) are a copy of the properties of the currently displayed beam." + PARAGRAPH +
                "To add a duplicate the current beam to your project, tap Create New at the bottom of the edit panel (without modifying any of the displayed properties) " +
                "otherwise make changes to the displayed properties before tapping Create New to add a new beam to your project according to the properties modified." + PARAGRAPH +
                "To reset the beam properties displayed in the edit panel to their default values, tap the Reset icon at the bottom right corner of the panel."));

            // The literal "open different popup " ends with the space that separates it from
            // "menus" on the next line. The final sentence also spans two literals joined the same
            // way.
            FAQs[key].Add(new FAQQuestion(2, "Is there a quick way to create beams?",
                "The fastest method for creating beams is by using popup menus. These popup menus appear whenever you tap specific regions in the beam drawings." + PARAGRAPH +
                "Tap any beam element such as the supports, loads (for loads, tap the load value text) or the space between beam supports to open different popup " +
                "menus that enable you quickly configure the beam structure." + PARAGRAPH +
                "You may thereafter, further refine your design by modifying beam properties from the beam edit panel. Selecting Add/Edit Beam after tapping the red button at " +
                "the bottom right corner of the screen to open the beam edit panel."));

            // A two-paragraph answer. Its second literal ends in "progressively " with a trailing
            // space, so the following literal starts directly with "degrades".
            FAQs[key].Add(new FAQQuestion(3, "Is there a limit to the number of beams I can create?",
                "No, there is no limit. You can add any number of beams as you want to your project." + PARAGRAPH +
                "Note however that you may be limited by your device capabilities (i.e. CPU speed and Memory capacity) as performance progressively " +
                "degrades as your device's resources are used up."));

            // Here PARAGRAPH is joined in the middle of a source line, so paragraph breaks need
            // not line up with line breaks in the code. To see where the paragraphs split, read
            // the + chain rather than the layout.
            FAQs[key].Add(new FAQQuestion(4, "How do I switch between beams",
                "If you have added several beams to your project, you can switch between them by selecting the beam name which appears at the top of workspace (i.e. just below"+
                " the app title)." + PARAGRAPH + "You can also scroll between all the beams in your project by quickly swiping (FAST SWIPING) your finger across the screen from right to left to advance forward " +
                "or left to right to advance backwards."));

            // The rule stated in this answer, that beam names must be unique, concerns the app's
            // beams. The dictionary built here enforces uniqueness only for its category keys, not
            // for question or answer text.
            FAQs[key].Add(new FAQQuestion(5, "Can I change the beam name?",
                "When you add a new beam to your project, a default name is automatically assigned. You may rename the beam at any time from the beam edit panel." + PARAGRAPH +
                "Tap the red button at the bottom right corner of the screen and select Add/Edit Beam. Under the General section of the BEAM tab, specify a new name in the Name field and " +
                "tap Apply Changes at the bottom of the panel." + PARAGRAPH +
                "Note that all beams must be uniquely named i.e. no two beams can share the same name."));

            // The answer has two paragraphs. The second starts a sentence in one literal and
            // finishes it in the next, with the space carried at the start of " so as to".
            FAQs[key].Add(new FAQQuestion(6, "How can I delete a beam?",
                "To permanently delete the currently displayed beam from your project, tap the red button at the bottom right corner of the screen and select Delete Beam." + PARAGRAPH +
                "Although you can delete any beam in your project, you are required to have at least one beam in a project. Sometimes, it is better to modify the properties of a beam" +
                " so as to create an entirely new beam than outrightly deleting a beam and then adding a new one afterwards."));

            // This answer and entry 10 of the Settings category both describe the DEFAULT BEAM
            // PROPERTIES settings. They are independent strings, so they must be kept consistent
            // by hand.
            FAQs[key].Add(new FAQQuestion(7, "Can I change the type of beam created whenever I open the app?",
                "Yes. Whenever you open the app, a new/unsaved project is automatically created and a new (default) beam added." + PARAGRAPH +
                "The type and properties of the default beam that is added can be set from the app settings." + PARAGRAPH +
                "Go to your app settings by tapping the options menu icon (3 vertical dots) at the top right corner of the screen and selecting Settings. Scroll down to" +
                " DEFAULT BEAM PROPERTIES and adjust the settings shown according to your preferences. Any changes made will take effect whenever a new project is created or" +
                " the app is restarted."));

            // Entry 8 of Creating Beams. It restates category 1 entry 7 but names the paste item
            // Paste Beam, and each string is shown as written.
            FAQs[key].Add(new FAQQuestion(8, "Can I copy and paste beams?",
                "Yes. To copy the currently displayed beam, tap the share icon (ring) at the top right corner of your screen and select Copy Beam from the share popup menu." + PARAGRAPH +
                "To paste a previously copied beam from the clipboard to your project, tap the share icon and select Paste Beam." + PARAGRAPH +
                "Copy and paste is a quick way to add new beams to a project."));

            // The answer ends with a cross-reference to Managing Loadcases, the title of the third
            // category below. Renaming that category needs a matching edit here.
            FAQs[key].Add(new FAQQuestion(9, "How do I apply loading to the beams that I have created?",
                "Beam loads such as point, moment and uniformly distributed loads can be applied to a beam by first creating a loadcase for the beam and then" +
                " specifying these loads within the loadcase." + PARAGRAPH +
                "A loadcase is a single loading scenario that describes how a set of specified beam loads are applied. You only need to define a beam structure once and thereafter" +
                " apply any number of loading scenarios or loadcases to it." + PARAGRAPH +
                "To learn more, see the topic: Managing Loadcases."));

            // This is entry 10, the highest number in this category. The answer refers to BS 8110
            // and to Managing Loadcases, whose entries 2 and 3 expand on the same automatically
            // generated loads.
            FAQs[key].Add(new FAQQuestion(10, "Why is there a uniformly distributed load applied to any new beam that I create?",
                "By default, the app generates automatic loadcase(s) which are applied to the beam when created." + PARAGRAPH +
                "These loadcases are dynamic and are automatically updated as the beam is edited." + PARAGRAPH +
                "Automatic loadcases always contain full-span uniformly distributed loads only whose values are estimated in accordance with the BS 8110 standards for reinforced" +
                " concrete design. These loadcases are optional and can be disabled at any time." + PARAGRAPH +
                "To learn more about how these loads are generated, see the topic: Managing Loadcases."));

            // Starts the third category. Its key traces to "3." plus the padding plus "Managing
            // Loadcases", the same title text that earlier answers cite as a topic.
            key = "3." + t + "Managing Loadcases"; FAQs.Add(key, new List<FAQQuestion>());

            // The first loadcase entry has three paragraphs. The last paragraph spans two
            // literals, joined by the trailing space in "loading scenarios ".
            FAQs[key].Add(new FAQQuestion(1, "What is a loadcase?",
                "A loadcase is a collection of beam loads such as point, moment or uniformly distributed loads applied to various parts of the beam structure." + PARAGRAPH +
                "A loadcase simply describes a single loading scenario that may be applied to a beam. As such, multiple loadcases or loading scenarios can be defined for a single beam." + PARAGRAPH +
                "You only need to define the beam structure once (i.e its spans, supports and other structural properties) and thereafter apply any number of loading scenarios " +
                "or loadcases to the beam structure so as to evaluate how it reacts or responds."));

            // The answer mentions the loadcase names Ultimate and Service and states that at least
            // one loadcase is needed for analysis. These are literals only, and nothing in this
            // method checks them.
            FAQs[key].Add(new FAQQuestion(2, "Whenever I start the app, I see an already loaded beam structure. Why is that?",
                "Whenever the app is started, a default beam is automatically created for you to work with. The type of beam created can be changed from the app settings " +
                "(See Default Beam Properties in Settings)." + PARAGRAPH +
                "The load applied to the default beam is automatically generated according to the BS 8110 standards for reinforced concrete beam analysis and design." + PARAGRAPH +
                "These automatically-generated loads are always full-span uniformly distributed loads created within automatically-generated loadcases titled Ultimate and Service Loadcases." + PARAGRAPH +
                "These loadcases are optional and can be disabled at anytime. You must however define at least one loadcase to be used in performing structural analysis of the beam."));

            // The load factors appear as plain text: 1.4Gk + 1.6Qk for Ultimate and 1.0Gk + 1.0Qk
            // for Service. They are literals inside the string, so they change only when this text
            // is edited. The answer joins six paragraphs, the most of any entry in this category.
            FAQs[key].Add(new FAQQuestion(3, "How are the automatically-generated loads seen at startup estimated?",
                "The automatically-generated loads are estimated according to the BS 8110 standards for reinforced concrete beam analysis/design." + PARAGRAPH +
                "At least, two loadcases i.e. Ultimate (1.4Gk + 1.6Qk) and Service (1.0Gk + 1.0Qk) loadcases can be automatically " +
                "generated for any beam." + PARAGRAPH +
                "The dead load parameter (Gk) is determined by estimating the self weight of the beam using its unit weight, cross-sectional area and length properties." + PARAGRAPH +
                "The live load parameter (Qk) is selected from a predefined list based the specified beam usage (i.e. Live Load Category)." + PARAGRAPH +
                "To modify these values, tap the red button at the bottom right corner of the screen and selected Add/Edit Beam. Scroll down to the Automatic Loadcases section " +
                "under the BEAM tab and adjust accordingly."));

            // A short entry with two paragraphs. It points to the same Automatic Loadcases switch
            // that entry 3 above and entry 9 below describe.
            FAQs[key].Add(new FAQQuestion(4, "Can I disable automatic-loadcases?",
                "Yes. You can enable or disable automatic loadcases for any beam at any time." + PARAGRAPH +
                "Tap the red button at the bottom right corner of the screen and select Add/Edit Beam to open the edit beam panel. Scroll down to the Automatic Loadcases section " +
                "under the BEAM tab and turn automatic loadcases on or off using the switch provided."));

            // This answer joins five paragraphs. Each sentence group is a separate literal, so
            // reordering the steps means moving whole literals together with their PARAGRAPH
            // joins.
            FAQs[key].Add(new FAQQuestion(5, "How do I create my own loadcases?",
                "To create a new loadcase for the currently displayed beam, tap the red button at the bottom right corner of the screen and select Add/Edit Loading to open the load edit panel." + PARAGRAPH +
                "To create a new loadcase, tap the NEW button in the Manage section under the LOADCASE tab. You can create an unlimited number of loadcases for the beam." + PARAGRAPH +
                "To add loading such as point, moment or UDLs, selected the LOADING tab and tap the NEW button under the Manage section to add a new load." + PARAGRAPH +
                "By default, a point load is added and its properties displayed. Modify the displayed properties such as the Load Type to change to another load type (Moment or UDL)." + PARAGRAPH +
                "Create and edit as many loads as required and tap Apply Changes at the bottom of the edit panel to complete the process."));

            // The uniqueness of loadcase titles is stated only as text. Like the beam-name rule in
            // category 2, it is not enforced by this method.
            FAQs[key].Add(new FAQQuestion(6, "Can I rename loadcases?",
                "Yes. Loadcases are automatically named when created. You may however rename them according to your preference." + PARAGRAPH +
                "Tap the red button at the bottom right corner of your screen and select Add/Edit Loading to open the edit load panel. Scroll down to the Properties section under the LOADCASE tab" +
                " and rename the loadcase from Title field. Select Apply Changes at the bottom of the panel to complete the process." + PARAGRAPH +
                "Note that loadcases are required to be uniquely named i.e. no two loadcases can bear the same title."));

            // The answer has three paragraphs. It names the span menu items Manage Loading and
            // Manage Loadcases, which entry 9 below also refers to.
            FAQs[key].Add(new FAQQuestion(7, "Is there a quick way to apply loads to a beam?",
                "The fastest way to define beam structures as well as apply loading is by using popup menus." + PARAGRAPH +
                "Popup menus appear when various parts of the beam drawings such as supports, loads and spans are tapped." + PARAGRAPH +
                "Tap the space between beam supports to display the span context menu. Select Manage Loading or Manage Loadcases to add, edit or delete loadcases or beam loads."));

            // Each paragraph here is a single long literal with no internal join, so the
            // paragraphs are separated only by the two PARAGRAPH values.
            FAQs[key].Add(new FAQQuestion(8, "How do I switch beam multiple loadcases already created for a beam?",
                "For beams with more than one loadcases, only a single loadcase can be viewed at a time. Tap the Loadcase switch button (i.e. a small, blue button) at the bottom right corner of your screen (just beside the red button) to cycle through all available loadcases." + PARAGRAPH +
                "By default, the loadcase switch button is hidden. Tap any empty space on the workspace or draw area to reveal the button. Tap the button to toggle or cycle through all available loadcases." + PARAGRAPH +
                "By default, the loadcase switch button will disappear if unused after sometime. To display this button permanently or extend the duration before disappearing, See Loadcase Switcher in your app settings."));

            // The answer has four paragraphs. It cross-references Add/Edit Beam and Add/Edit
            // Loading by their menu labels in parentheses, not by category titles.
            FAQs[key].Add(new FAQQuestion(9, "How do delete loadcases?",
                "To quickly and permanently delete any loadcase, make sure the loadcase is currently displayed on the beam. Tap the space between any two beam supports to display the span popup menu. Select Manage Loadcases and Delete Loadcase to delete." + PARAGRAPH +
                "When a loadcase is deleted, another loadcase is automatically selected if available." + PARAGRAPH +
                "Automatically-generated loadcases cannot be deleted. Instead, they are enabled or disabled from the span popup menu or from the edit beam panel (See Add/Edit Beam)." + PARAGRAPH +
                "Note also that you can delete (and create) loadcases from the edit load panel (See Add/Edit Loading)."));

            // This answer shares the Add/Edit Loading path and the LOADCASE tab wording with entry
            // 6 above, so a label change in that panel affects both texts.
            FAQs[key].Add(new FAQQuestion(10, "Can I exclude any Loadcase from analysis?",
                "Yes. If you want to exclude any loadcase from analysis without having to delete it, turn of the Use in Analysis property of the loadcase." + PARAGRAPH +
                "To do this, tap the red button at the bottom right corner of your screen and select Add/Edit Loading. Scroll down" +
                " to the Use in Analysis switch under the Properties section of the LOADCASE tab and turn it on or off accordingly." + PARAGRAPH +
                "Note that this switch is disabled for automatically-generated loadcases. Automatic loadcases can either be enabled or disabled from the edit beam panel (See Add/Edit Beam)."));

            // Angle brackets in "<Create New>" are ordinary characters in the string. The last
            // entry of this category is number 11.
            FAQs[key].Add(new FAQQuestion(11, "I don't like the color of the bending moment and shear force diagrams. How do I change it?",
                "The color used in plotting these force diagrams (BMDs and SFDs) are randomly selected when the loadcase is first created. You can however change the colors at any time." + PARAGRAPH +
                "Tap the red button at the bottom right corner of your screen and select Add/Edit Loading. Scroll down" +
                " to Plot Color in the Properties section under the LOADCASE tab and choose another color from the drop-down list." + PARAGRAPH +
                "You can also create a custom color for the loadcase. Select <Create New> at the top the color list to define a custom color."));

            // Starts the fourth category. Its key traces to "4." plus the padding plus "Performing
            // Structural Analysis", which matches the topic name cited in category 1.
            key = "4." + t + "Performing Structural Analysis"; FAQs.Add(key, new List<FAQQuestion>());

            // Four paragraphs. The first and second literals join through "PARAGRAPH +" with two
            // spaces before it; spaces outside a literal do not reach the string.
            FAQs[key].Add(new FAQQuestion(1, "How do I perform structural analysis for any beam?",
                "To perform structural analysis for the currently displayed beam, tap the red button at the bottom of the screen and select Analyze this Beam." + PARAGRAPH +
                "Note that only properly-defined beams with valid loadcases will be analyzed." +  PARAGRAPH +
                "When structural analysis is completed successfully, bending moment and shear force diagrams will be plotted for" +
                " every analyzed loadcase of the beam." + PARAGRAPH +
                "Use the loadcase switch button (small blue button beside the red button which appears when you tap any empty space on the" +
                " draw area) to cycle through all loadcases to view the corresponding force diagrams."));

            // A two-paragraph answer describing the all-beams route. It repeats the project menu
            // path given in category 1 entry 8.
            FAQs[key].Add(new FAQQuestion(2, "Can I perform analysis for all beams in the project with just one click?",
                "If you have multiple beams in your project, you can perform structural analysis on all of them at once." + PARAGRAPH +
                "Pull out the project menu by swiping your finger from left to right across your screen. Select Start Analysis to analyze all beams in the project."));

            // The answer states the validity rules in prose: the beam must not be mobile, and the
            // loadcase must have at least one load. The four paragraphs are joined across seven
            // literals, with spaces carried at the ends of literals.
            FAQs[key].Add(new FAQQuestion(3, "Why can't I perform structural analysis on some beams?",
                "Only valid beam structures with valid loadcases will be analyzed." + PARAGRAPH +
                "A beam is valid if it is properly supported (i.e. is not mobile). One way to check this is by looking up the Determinacy property of the beam "+
                "(Find this property in the General section, under the BEAM tab when you select Add/Edit Beam after tapping the red button at the bottom right corner of your screen.). " +
                "An invalid/mobile beam can be made valid by adding more constraints or supports." + PARAGRAPH +
                "A loadcase is valid if it contains at least one load item applied to any span of the beam." + PARAGRAPH +
                "A loadcase may be ignored during structural analysis if it's Use in Analysis property is turned off (Find the " +
                "Use in Analysis property in the LOADCASE tab of the edit load panel displayed after selecting Add/Edit Loading)."));

            // The answer spans two paragraphs. The first paragraph starts a sentence in one
            // literal and continues it in the next, with the space at the start of " etc.".
            FAQs[key].Add(new FAQQuestion(4, "Can I edit a beam after performing structural analysis?",
                "Yes. You can make changes to the beam such as adding or removing spans, changing or deleting supports, editing structural properties, modifying its loadcases" +
                " etc. Structural analysis will be repeated instantly in each case on your behalf." + PARAGRAPH +
                "Note however that changes that result in a mobile or invalid beam structure will automatically clear all analysis data and output."));

            // The answer names Clear this Analysis for one beam and Clear Analysis for all beams.
            // Both are literal labels, kept in step with the menus by hand.
            FAQs[key].Add(new FAQQuestion(5, "Can I clear the analysis output and reset the beam to its state prior to analysis?",
                "Yes. To clear the analysis output of the currently displayed beam, tap the red button at the bottom right corner" +
                " of your screen and select Clear this Analysis." + PARAGRAPH +
                "If you want to clear analysis data for all beams in your project at once, pull out the project menu by swiping your finger from left " +
                "to right across your screen and tap Clear Analysis."));

            // The last paragraph limits reactions to the current, analyzed loadcase. This is text
            // only, and this method holds no loadcase state.
            FAQs[key].Add(new FAQQuestion(6, "How do I view support reactions?",
                "The easiest way to view support reactions is by tapping the support to display the support context menu which contains the vertical," +
                " horizontal and moment reactions at the selected support." + PARAGRAPH +
                "You may also view support reactions (and many other relevant information) in the analysis report generated at completion of structural analysis." + PARAGRAPH +
                "Note that the support reactions displayed corresponds to the current loadcase only and are available only after the loadcase has been analyzed."));

            // A two-paragraph answer. Its first literal ends at the period before the PARAGRAPH
            // join, so it needs no trailing space.
            FAQs[key].Add(new FAQQuestion(7, "How do I determine the internal forces at any point along the length of the beam?",
                "Use the Internal Force Calculator to accurately evaluated the moment and shear forces at any point on the beam." + PARAGRAPH +
                "To open the Calculator, tap any point within the bending moment or shear force diagram to display a popup menu and select Calculator."));

            // Three paragraphs, each one literal long. The Select Loadcase label reappears in
            // entry 9.
            FAQs[key].Add(new FAQQuestion(8, "How do I view analysis reports?",
                "Analysis Reports are generated automatically for every loadcase of your beam that has been analyzed. The generated report(s) can be viewed in the Report Viewer." + PARAGRAPH +
                "To open the report viewer, swipe your finger from left to right on your screen to pull out the project menu and select Reports." + PARAGRAPH +
                "Select any loadcase from the Select Loadcase drop-down list to view the corresponding report."));

            // The answer joins six paragraphs and cross-references the Miscellaneous category,
            // whose entries 2 and 5 describe how the stiffness matrix method sections the beam.
            FAQs[key].Add(new FAQQuestion(9, "Can I view the matrices generated during structural analysis?",
                "Yes. This app utilizes the Stiffness Matrix Method in performing structural analysis of beams. The matrices generated during structural analysis " +
                "can be viewed at any time in the Matrix Viewer." + PARAGRAPH +
                "To open the matrix viewer, swipe your finger from left to right on your screen to pull out the project menu and select Matrices." + PARAGRAPH +
                "Select any loadcase from the Select Loadcase drop - down list to view the matrices for the selected loadcase." + PARAGRAPH +
                "Select any matrix from the Select Matrix drop-down list to display it." + PARAGRAPH +
                "See the topic: Miscellaneous to learn more about how stiffness matrix analysis method is used in the app."));

            // The only answer in this category with no PARAGRAPH join. A single literal becomes
            // the whole answer.
            FAQs[key].Add(new FAQQuestion(10, "Why are some beams in my project not shown when viewing matrices or analysis reports?",
                "Analysis reports and matrices can only be viewed for beams that have at least one analyzed loadcase."));

            // Three paragraphs. The context-menu items Super-impose Diagrams and Cancel are given
            // as plain literal labels.
            FAQs[key].Add(new FAQQuestion(11, "Can I superimpose bending moment and shear force diagrams for all analyzed loadcases?",
                "Yes. Bending moment and shear forces diagrams for more than one analyzed loadcases can be superimposed over each other (drawn together at once)." +
                " This can be very useful in evaluating the overall beam reaction to all its loadcases at once." + PARAGRAPH +
                "To superimpose the force diagrams for analyzed loadcases of the currently displayed beam, tap any point within the " +
                "bending moment or shear force diagrams to reveal the context popup menu and select Super-impose Diagrams." + PARAGRAPH +
                "To go back, tap any point in the diagrams and select Cancel."));

            // The last entry of the analysis category, number 12. The answer is two literals
            // joined by one PARAGRAPH.
            FAQs[key].Add(new FAQQuestion(12, "Are the analysis outputs also saved whenever I save a project to file?",
                "Yes. Whenever you save your project, the entire state of the project including all beams and corresponding output data is captured and saved in the file." + PARAGRAPH +
                "This enables you to pick up exactly where you left of when next you open the file, even in another device with the app installed."));

            // Starts the fifth category. Its key traces to "5." plus the padding plus "Exporting
            // Outputs".
            key = "5." + t + "Exporting Outputs"; FAQs.Add(key, new List<FAQQuestion>());

            // A one-sentence answer with no PARAGRAPH. It serves as the introduction to the export
            // entries that follow.
            FAQs[key].Add(new FAQQuestion(1, "Can I export output from the app to other apps or software?",
                "Yes. You can export beam drawings as well as analysis reports and matrices for use in other apps or software."));

            FAQs[key].Add(new FAQQuestion(2, "What are the specific kinds of output that can be exported?",
                "You can export bending moment and shear force diagrams as image files (pictures). You can also export analysis reports as text files. " +
                "Matrices however can either be exported as image files or text files."));

            // Three paragraphs stating the export formats: png for graphics, txt for reports, and
            // space-delimited text for matrices. Entry 7 repeats the space-delimited description,
            // so both must change together.
            FAQs[key].Add(new FAQQuestion(3, "What are the file formats used in exporting?",
                "Currently, only the Portable Network Graphics (png) format is supported for all graphics export." + PARAGRAPH +
                "Plain Text files (txt) are used in exporting analysis reports." + PARAGRAPH +
                "When matrices are exported as text, they are saved in a SPACE DELIMITED text file with the matrix rows and columns preserved."));

            // The answer refers to the Export Scaling setting by name. Like every other setting
            // named in this file, the reference is a literal, not a lookup.
            FAQs[key].Add(new FAQQuestion(4, "Can I change the image resolution of export drawings?",
                "Yes. By default, drawings are exported at a high resolution to ensure preservation of drawing details. The png format utilized for " +
                "graphics export ensures that exported file sizes remain small inspite of the high resolution used." + PARAGRAPH +
                "You can set the resolution of exported image files from your app settings. See Export Scaling in your app settings to learn more."));

            FAQs[key].Add(new FAQQuestion(5, "Can I export matrices and analysis reports while viewing them?",
                "Yes. To export matrices or analysis reports, tap the share icon at the top right corner of the screen. You will be prompted whether to " +
                "export all or the currently displayed item. The exported files are thereafter created/saved in your device storage from where you can preview them."));

            // The folder name Export Files and the date-based sub-folder naming appear only as
            // text here. The literal ending "organized in " carries a trailing space before the
            // next fragment.
            FAQs[key].Add(new FAQQuestion(6, "Where are the exported files saved?",
                "All exported files are saved in a folder name Export Files created in your device's external storage. The files are organized in " + 
                "sub-folders which are named according to the date/time the files where created."));

            // One paragraph split across three literals, each ending with the space that joins it
            // to the next.
            FAQs[key].Add(new FAQQuestion(7, "Can I export matrices into Microsoft Excel?",
                "Yes. If you choose to export matrices to a text file, a SPACE DELIMITED text file is created. This means that the text file created can be opened in " +
                "Microsoft Excel with the matrix rows and columns preserved. The text files can also be opened in any standard text editor."));

            FAQs[key].Add(new FAQQuestion(8, "Can I alter the size and appearance of exported drawings?",
                "Yes. The settings used in drawing the beam diagrams are the same settings used during export. This implies that you can customize exported" +
                " drawings by customizing the beam drawings." + PARAGRAPH +
                "You can modify the size and appearance of beams and force diagrams from your app settings." + PARAGRAPH +
                "See the DIAGRAMS section in your app settings to learn more."));

            // A single-paragraph answer. The word that follows the break is reached through the
            // trailing space in "Depending on the beam ".
            FAQs[key].Add(new FAQQuestion(9, "Can I alter the size of text in exported matrices?",
                "No. The text size used in plotting diagrams or rendering matrices are automatically determined according to your device screen size. Depending on the beam " +
                "structure (particualarly multi-span beams), you may require to zoom in to view displayed text."));

            // Two paragraphs describing two separate precision settings, Precision and Element
            // Precision, by their setting names.
            FAQs[key].Add(new FAQQuestion(10, "Can I alter the precision used in expressing quantities or values in the exported output?",
                "Yes. You can set the precision used in expressing quantities throughout the app from your app settings (See Precision setting). Changing this settings affects" +
                " beam drawings and analysis reports only." + PARAGRAPH +
                "For matrices, a different precision setting is used. This is because matrix cell values are often small fractions and thus require a higher precision setting to preserve" +
                " their values. (See Element Precision in app settings.)"));

            // Starts the sixth category. Its key traces to "6." plus the padding plus "Settings".
            key = "6." + t + "Settings"; FAQs.Add(key, new List<FAQQuestion>());

            // The count "6 groups" is literal text, and the six names listed after it match that
            // count. If a group is added to the list, the number must be edited as well.
            FAQs[key].Add(new FAQQuestion(1, "What app settings can I modify?",
                "There are numerous app settings that you can modify to provide a customized/personalized app experience." + PARAGRAPH +
                "These settings are broadly classified into 6 groups including General, Diagrams, Grid Lines, Colors, Matrices and" +
                " Default Beam Properties." + PARAGRAPH +
                "A brief description is provided for every app setting to give insight into how it affects the app. Go to your app settings to learn more."));

            // Three paragraphs. The last ties every diagram size setting to turning off
            // Auto-Resize Drawing, which entries 3 and 8 of this category repeat.
            FAQs[key].Add(new FAQQuestion(2, "How do I adjust the sizes of beam parts such as supports, loads, dimensions etc?",
                "By default, the sizes of beam parts such as supports, loads, dimensions, text, spacing and scaling are automatically adjusted as you create/edit your beams to ensure a consistent feel and appearance." + PARAGRAPH +
                "You may however adjust the sizes of these components manually from your app settings. See DIAGRAMS in your app settings to learn more." + PARAGRAPH +
                "Note that you must first turn off Auto-Resize Drawing setting for all changes to the diagram settings to take effect."));

            FAQs[key].Add(new FAQQuestion(3, "Can I disable auto-resizing of beam parts?",
                "Yes. Go to DIAGRAMS in your app settings and set the Auto-Resize Drawing setting to No." + PARAGRAPH +
                "It is however recommended that you enable auto-resizing of beam parts to provide a consistent look and feel regardless of your beam configuration."));

            // Three paragraphs describing the Light and Dark color schemes. Entries 5 and 6
            // restate that these two schemes cannot be edited.
            FAQs[key].Add(new FAQQuestion(4, "How do I change the colors used in the beam drawings?",
                "You can alter the colors used in drawing various aspects of the beam from your app settings. See COLORS in your app settings to learn more." + PARAGRAPH +
                "Note that all color settings are grouped into Color Schemes (similar to themes) so you can apply them at once. By default a Light and Dark" +
                " color scheme is provided with the Light Scheme selected as the default color scheme." + PARAGRAPH +
                "You can select from available color schemes as well as create your own custom color scheme."));

            // The custom-color item is written here as "<Create Color>". The strings are shown as
            // they are.
            FAQs[key].Add(new FAQQuestion(5, "How do I change the background color of the workspace or draw area?",
                "Go to COLORS in your app settings and select a different Background Color from the predefined color drop-down list." + PARAGRAPH +
                "You can also create your own custom background color. Select <Create Color> at the top of the color list." + PARAGRAPH +
                "Note that you cannot edit the colors of the default (Light and Dark) color schemes. You must first create/apply a custom color scheme and then change the background color of the custom color scheme."));

            FAQs[key].Add(new FAQQuestion(6, "What is a color scheme?",
                "A color scheme is a group of color values that is applied to various parts of the beam drawings including background, outline, axis, dimensions, grid etc." + PARAGRAPH +
                "A Light and Dark read-only color schemes are provided by default with the Light color scheme selected as the default color scheme. You can switch to " +
                "another color scheme by changing the Color Scheme setting." + PARAGRAPH +
                "While you cannot edit the colors of the default Light and Dark color scheme, you can create your own color scheme and specify color values for beam " +
                "parts according to your preferences. You can also create custom color values if the desired color is not contained within the predefined color list."));

            // The first literal ends at "grid lines" without a period, and PARAGRAPH follows
            // directly. The join adds nothing between them.
            FAQs[key].Add(new FAQQuestion(7, "How do I customize the appearance of grid lines?",
                "Grid lines are fully customizable in the app. You can change the style, spacing and colors used in plotting grid lines. You can also show or hide grid lines" + PARAGRAPH +
                "Go to GRID LINES in your app settings to learn more."));

            // Two paragraphs about Plot Size, and both depend on the Auto-Resize Drawing setting
            // named in entry 2.
            FAQs[key].Add(new FAQQuestion(8, "How do I scale bending moment and shear force diagrams?",
                "Use the Plot Size property in your app settings to scaling the vertical axis of the bending moment and shear force diagrams according to your preferences." + PARAGRAPH +
                "Note that the plot size is adjust by default according to your beam configuration. To alter the Plot Size, make sure to first turn off the Auto-Resize Drawing setting. See DIAGRAMS in your app settings to learn more."));

            FAQs[key].Add(new FAQQuestion(9, "How do I customize the appearance of matrices?",
                "You can fully customize how matrices are rendered from your app settings. See MATRICES in your app settings to learn more."));

            // The last Settings entry, number 10. It points to DEFAULT BEAM PROPERTIES, as
            // category 2 entry 7 does.
            FAQs[key].Add(new FAQQuestion(10, "How do I modify the properties of the default beam created when the app is started?",
                "A set of default beam properties in the app settings are used in creating new beams such as the beam that is seen whenever the app is started or " +
                "whenever a new project is created. These default properties may be adjusted according to your preferences." + PARAGRAPH +
                "See DEFAULT BEAM PROPERTIES in your app settings to learn more."));

            // Starts the seventh and final category. Its key traces to "7." plus the padding plus
            // "Miscellaneous", the topic name cited in the matrix-viewer answer above.
            key = "7." + t + "Miscellaneous"; FAQs.Add(key, new List<FAQQuestion>());

            // A single-literal answer. The rule it states, one point load and one moment load per
            // position, is text here and is not checked by this method.
            FAQs[key].Add(new FAQQuestion(1, "Can I apply a point and moment load on the same spot on a beam?",
                "Yes, you can. You however cannot set two different moment loads or two different point loads to the same point on the beam. Consider summing the load values and applying as a single load instead."));

            // Two paragraphs. The last literal starts with a leading space, " can be applied",
            // which completes the join from "however".
            FAQs[key].Add(new FAQQuestion(2, "Can uniformly distributed or varying loads overlap themselves?",
                "No, this is forbidden due to the way in which the beam is sectioned/decomposed for stiffness matrix analysis." + PARAGRAPH +
                "UDLs should never span into other UDLs or span out of the beam span or segment to which they are applied. Spot loads such as point and moments loads however" +
                 " can be applied on points along which UDLs have spanned."));

            // The integer passed here is 4, and it comes directly after entry 2. Each entry takes
            // the number written in its own call, so the numbers are not counted from the list
            // position.
            FAQs[key].Add(new FAQQuestion(4, "I encountered an error during structural analysis of beam and don't know why. How do I resolve the problem?",
                "Kindly report all unknown analysis errors to us by email. You may send us the project file as an attachment to enable us replicate the problem." + PARAGRAPH +
                "All errors caused by a software bug will be duely patched and the app updated. You will also be notified when this is done."));

            // The answer joins three paragraphs across six literals, with each join's space at the
            // end of the earlier literal or the start of the later one.
            FAQs[key].Add(new FAQQuestion(5, "How are beams sectioned/decomposed for stiffness matrix analysis?",
                "During structural analysis for each loadcase, the beam is sectioned, fragmented or decomposed at the acting points of the load items within the loadcase." +
                " For UDLs, this includes its start and end points." + PARAGRAPH +
                "To view this in action, see the nodes (small cirles) drawn along the length of the beam after structural analyis has been performed. These node points signify the position where the beam has been sectioned for stiffness matrix analysis and its varies with each analyzed loadcase." + PARAGRAPH +
                "The loading conditions defined in each loadcase determines the number of section points and beam sections evaluated for equilibrum conditions which is " +
                "subsequently used in calculating the internal forces (bending moment and shear force) along the length of the beam for to the loadcase."));

            // A single-sentence answer with no PARAGRAPH.
            FAQs[key].Add(new FAQQuestion(6, "Can I use the app in portriat and landscape modes?",
                "Yes, both modes are fully supported. Use the app in any mode that is best suited for your device's screen size."));

            // A single literal holding the whole answer, including the claim that the panel
            // position is remembered.
            FAQs[key].Add(new FAQQuestion(7, "Can I resize the edit panel that opens up when I tap the red button?",
                "Sure. Tap the empty space just before the cancel (X) button at the top right end of the panel and drag up or down to resize. The new position will be remembered when next you open the edit panel."));

            // A one-line answer pointing to the notifications item in the options menu.
            FAQs[key].Add(new FAQQuestion(8, "How do I view previously recieved notification messages?",
                "Select notifications from the options menu shown when you tap the options menu icon at the top right corner of your screen."));

            // The final entry appended to the Miscellaneous list, and the last Add before the
            // dictionary is returned.
            FAQs[key].Add(new FAQQuestion(9, "Who do I contact for inquiries or support services?",
                "Send us an email or call our support lines available from the options menu. See Contact Us for details."));
            
            // Returns the dictionary with its seven category keys, each list holding its entries
            // in the order they were added. Nothing here sorts the categories, and Dictionary does
            // not promise an enumeration order, so ordering by the number prefix is left to the
            // caller.
            return FAQs;
        }

    }
}
