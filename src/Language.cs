/*
 * Describes the locale XML document as nested structs for XmlSerializer: the locale root holds
 * mainmenu and gameplay, and each level splits into single strings, string arrays and deeper
 * groups. Each field is bound to an element name, so a locale file must match the XML names, not
 * the C# field names. An element missing from the file leaves its field at the default, null for
 * strings and arrays, so a caller reading a text can get null.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;

/// <summary>
/// XmlRoot names the document element, so a file must start with a locale element to deserialize
/// into this class.
/// </summary>
[XmlRoot("locale")]
public class Language {


    /// <summary>
    /// XmlRoot only matters if MainMenu is serialized as a document of its own; inside Language the
    /// element name comes from the XmlElement on the mainmenu field.
    /// </summary>
    [XmlRoot("mainmenu")]
    public struct MainMenu {

        /// <summary>
        /// Three nested structs are named General; XmlType gives each its own XML type name, since
        /// XmlSerializer refuses two types with the same XML type name in one graph.
        /// </summary>
        [XmlRoot("general"), XmlType("MainMenuGeneral")]
        public struct General {

            /// <summary>
            /// Each field takes the text of one child element, e.g. a new_game element containing
            /// New Game sets new_game to that text.
            /// </summary>
            [XmlElement("new_game")]
            public string new_game;
            [XmlElement("continue_game")]
            public string continue_game;

            [XmlElement("options_game")]
            public string options_game;
            [XmlElement("credits")]
            public string credits;
            [XmlElement("back")]
            public string back;

            [XmlElement("music")]
            public string music;
            [XmlElement("sfx")]
            public string sfx;
            [XmlElement("language_change")]
            public string language_change;
            [XmlElement("confirm")]
            public string confirm;
            [XmlElement("cancel")]
            public string cancel;
            [XmlElement("start_new_game")]
            public string start_new_game;
            [XmlElement("loading")]
            public string loading;

            [XmlElement("full_version")]
            public string full_version;
            [XmlElement("exit_game")]
            public string exit_game;

            [XmlElement("save")]
            public string save;
            [XmlElement("resolution")]
            public string resolution;
            [XmlElement("quality")]
            public string quality;
            [XmlElement("windowed")]
            public string windowed;
            
        }
        /// <summary>
        /// Binds general under mainmenu; the same element name appears again under gameplay and
        /// under menus, which works because each sits under a different parent.
        /// </summary>
        [XmlElement("general")]
        public General general;

        /// <summary>
        /// XmlArray with XmlArrayItem reads a wrapper element with repeated children, e.g. an
        /// alerts element holding two alert elements gives a two-item array in document order.
        /// </summary>
        [XmlArray("alerts"), XmlArrayItem("alert")]
        public string[] alerts;

        [XmlArray("levels"), XmlArrayItem("level")]
        public string[] levels;

        /// <summary>
        /// A plain credits string at the mainmenu level, separate from the credits field inside
        /// General.
        /// </summary>
        [XmlElement("credits")]
        public string credits;
    }


    [XmlElement("mainmenu")]
    public MainMenu mainmenu;
	
    /// <summary>
    /// Same pattern as MainMenu: XmlRoot is not used inside Language, and the gameplay field's
    /// XmlElement sets the element name.
    /// </summary>
    [XmlRoot("gameplay")]
    public struct GamePlay {
        [XmlRoot("general"), XmlType("GamePlayGeneral")]
        public struct General {

            [XmlElement("money_symbol")]
            public string money_symbol;

            /// <summary>
            /// Array order follows the file, so index 0 is the first month element listed.
            /// </summary>
            [XmlArray("months"), XmlArrayItem("month")]
            public string[] months;

            /// <summary>
            /// The wrapper is weekday and each entry is a day element.
            /// </summary>
            [XmlArray("weekday"), XmlArrayItem("day")]
            public string[] weekday;

            [XmlArray("buildtypes"), XmlArrayItem("type")]
            public string[] buildtypes;

            [XmlArray("buildstatus"), XmlArrayItem("status")]
            public string[] buildstatus;

            [XmlArray("buildtrouble"), XmlArrayItem("trouble")]
            public string[] buildtrouble;

            /// <summary>
            /// Builds carries no attributes, so XmlSerializer uses the field name and expects a
            /// builds element holding stores and environments.
            /// </summary>
            public Builds builds;
            public struct Builds {

                /// <summary>
                /// Both lists use build as the item element; only the wrapper tells stores from
                /// environments.
                /// </summary>
                [XmlArray("stores"), XmlArrayItem("build")]
                public string[] stores;

                [XmlArray("environments"), XmlArrayItem("build")]
                public string[] environments;
            }

            [XmlArray("chats"), XmlArrayItem("chat")]
            public string[] chats;

            /// <summary>
            /// Each entry inside minilogs is a logs element.
            /// </summary>
            [XmlArray("minilogs"), XmlArrayItem("logs")]
            public string[] minilogs;

            [XmlArray("alerts"), XmlArrayItem("alert")]
            public string[] alerts;

            [XmlArray("researches"), XmlArrayItem("research")]
            public string[] researches;

            [XmlArray("missions"), XmlArrayItem("mission")]
            public string[] missions;

            [XmlArray("holidays"), XmlArrayItem("holiday")]
            public string[] holidays;

            /// <summary>
            /// Each tutorial element inside tutoriais is read into a Tutorial from its button,
            /// title and content children.
            /// </summary>
            [XmlArray("tutoriais"), XmlArrayItem("tutorial")]
            public Tutorial[] tutoriais;
            public struct Tutorial {
                [XmlElement("button")]
                public string button;
                [XmlElement("title")]
                public string title;
                [XmlElement("content")]
                public string content;
            }

        }
        
        /// <summary>
        /// Binds general inside gameplay to the struct typed as GamePlayGeneral.
        /// </summary>
        [XmlElement("general")]
        public General general;

        /// <summary>
        /// Groups three sections: general menu texts, build_mode labels and boxes captions.
        /// </summary>
        [XmlRoot("menus")]
        public struct Menus {

            /// <summary>
            /// Third General, given the type name MenusGeneral for the same reason as the other
            /// two.
            /// </summary>
            [XmlRoot("general"), XmlType("MenusGeneral")]
            public struct General {

                [XmlElement("build")]
                public string build;

                [XmlElement("info")]
                public string info;

                [XmlElement("setting")]
                public string setting;
                
                [XmlElement("cost")]
                public string cost;
                [XmlElement("type")]
                public string type;
                [XmlElement("size")]
                public string size;
                [XmlElement("employees")]
                public string employees;
                [XmlElement("customers_inside")]
                public string customers_inside;
                [XmlElement("stock")]
                public string stock;
                [XmlElement("security")]
                public string security;
                [XmlElement("conservation")]
                public string conservation;
                [XmlElement("cancel")]
                public string cancel;

                [XmlElement("alert")]
                public string alert;
                [XmlElement("yes")]
                public string yes;
                [XmlElement("no")]
                public string no;

                [XmlElement("game_save")]
                public string game_save;
            }

            [XmlElement("general")]
            public General general;
            
            /// <summary>
            /// XmlRoot is not used here either; the build_mode field sets the element name.
            /// </summary>
            [XmlRoot("build_mode")]
            public struct BuildMode {

                [XmlElement("stores")]
                public string stores;
                [XmlElement("environment")]
                public string environment;
                [XmlElement("services")]
                public string services;
                [XmlElement("collect")]
                public string collect;
                [XmlElement("collecting")]
                public string collecting;
                [XmlElement("info")]
                public string info;
                [XmlElement("sales")]
                public string sales;
                [XmlElement("hire")]
                public string hire;
                [XmlElement("hiring")]
                public string hiring;
                [XmlElement("max_hire")]
                public string max_hire;
                [XmlElement("restock")]
                public string restock;
                [XmlElement("restocking")]
                public string restocking;
                [XmlElement("max_restock")]
                public string max_restock;
                [XmlElement("upgrade")]
                public string upgrade;
                [XmlElement("upgrading")]
                public string upgrading;
                [XmlElement("reform")]
                public string reform;
                [XmlElement("reforming")]
                public string reforming;
            }

            [XmlElement("build_mode")]
            public BuildMode build_mode;

            [XmlRoot("boxes")]
            public struct Boxes {
                [XmlElement("empty")]
                public string empty;
                [XmlElement("upgrade_locked")]
                public string upgrade_locked;
                [XmlElement("period")]
                public string period;
                [XmlElement("salary_week")]
                public string salary_week;
                [XmlElement("total_employees_cost")]
                public string total_employees_cost;
                [XmlElement("price")]
                public string price;
                [XmlElement("security")]
                public string security;
                [XmlElement("this_month")]
                public string this_month;
                [XmlElement("research")]
                public string research;
                [XmlElement("researching")]
                public string researching;
                [XmlElement("research_unavailable")]
                public string research_unavailable;
                [XmlElement("advertise")]
                public string advertise;
                [XmlElement("contracts")]
                public string contracts;
                [XmlElement("missions")]
                public string missions;
                [XmlElement("fire_employee")]
                public string fire_employee;
                [XmlElement("close_destroy")]
                public string close_destroy;
                [XmlElement("max_upgrade")]
                public string max_upgrade;
                /// <summary>
                /// A nested list inside boxes: an upgrades wrapper with repeated upgrade children.
                /// </summary>
                [XmlArray("upgrades"), XmlArrayItem("upgrade")]
                public string[] upgrades;
                [XmlElement("lending_unavailable")]
                public string lending_unavailable;
                [XmlElement("lending_inprogress")]
                public string lending_inprogress;
                [XmlElement("bank")]
                public string bank;
                [XmlElement("nomissions")]
                public string nomissions;
                [XmlElement("total_wages")]
                public string total_wages;
                [XmlElement("total_tax")]
                public string total_tax;
                [XmlElement("trees")]
                public string trees;
                [XmlElement("help")]
                public string help;
                [XmlElement("exit_menu")]
                public string exit_menu;
                [XmlElement("demo_version")]
                public string demo_version;
                [XmlElement("buy")]
                public string buy;
            }
            /// <summary>
            /// Binds the boxes element under menus.
            /// </summary>
            [XmlElement("boxes")]
            public Boxes boxes;
        }
        [XmlElement("menus")]
        public Menus menus;
    }

    /// <summary>
    /// Binds the gameplay element under locale.
    /// </summary>
    [XmlElement("gameplay")]
    public GamePlay gameplay;
}
