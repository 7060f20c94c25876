/*
 * Sets up the about screen when it starts: shows the close button, attaches three key-sequence
 * catchers, fills three containers with name and position lines from hard-coded member lists, and
 * writes the version label. Each list gets one line per member plus a trailing blank line, all
 * built from the same prefab and tied to the shared body layout handler. The catchers switch the
 * application mode, toggle tradeshow mode or spawn a prefab.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.About
{
    public class AboutComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _closeButton;

        [SerializeField]
        private LayoutGridHandler _bodyHandler;

        [SerializeField]
        private GameObject MemberLinePrefab;

        [SerializeField]
        private GameObject _managementContainer;
        [SerializeField]
        private GameObject _staffContainer;
        [SerializeField]
        private GameObject _previousStaffContainer;

        public Text Version;

        void Start()
        {
            // The close button is forced visible here whatever its state in the scene.
            _closeButton.SetActive(true);
            InitAdminCodeCatchers();
            InitMembersOfCategory(_managementContainer, GetManagementMembers());
            InitMembersOfCategory(_staffContainer, GetStaffMembers());
            InitMembersOfCategory(_previousStaffContainer, GetPreviousStaffMembers());

            // The version text is a fixed prefix followed by UnityVersion.Version.
            Version.text = string.Format("R_video {0}", UnityVersion.Version);
        }

        private void InitMembersOfCategory(GameObject category, Member[] members)
        {
            foreach (var member in members)
            {
                // Lines are created in array order, so the order of the Member arrays is the
                // on-screen order.
                GUIHelper.Instanciate(MemberLinePrefab, category).GetComponent<MemberLineComponent>().Init(_bodyHandler, member.Name, member.Position);
            }

            // The extra line with empty name and position is appended as a separator after each
            // category, even when members is empty.
            GUIHelper.Instanciate(MemberLinePrefab, category).GetComponent<MemberLineComponent>().Init(_bodyHandler, "", ""); //sep
        }

        private void InitAdminCodeCatchers()
        {
            // Each catcher is a separate component on this GameObject, holding its own key
            // sequence in keycodes and its own onKc event.
            KceeHelper adminCatcher = gameObject.AddComponent<KceeHelper>();
            adminCatcher.keycodes = new[]
            {
                InputEnum.Up,
                InputEnum.Up,
                InputEnum.Down,
                InputEnum.Down,
                InputEnum.key_4,
                InputEnum.key_5,
                InputEnum.key_5,
                InputEnum.key_3
            };
            // A new UnityEvent is assigned first so the listener below is the only one on it.
            adminCatcher.onKc = new UnityEngine.Events.UnityEvent();
            adminCatcher.onKc.AddListener(() =>
            {
                // Completing this eight-key sequence switches the current mode to Administrator.
                RvolutionBusiness.Instance.ChangeCurrentMode(RvolutionBehaviourModeEnum.Administrator);
            });

            KceeHelper tradeshowCatcher = gameObject.AddComponent<KceeHelper>();
            tradeshowCatcher.keycodes = new[]
            {
                InputEnum.Up,
                InputEnum.Down,
                InputEnum.key_1,
                InputEnum.key_9,
                InputEnum.key_5,
                InputEnum.key_2
            };
            tradeshowCatcher.onKc = new UnityEngine.Events.UnityEvent();
            tradeshowCatcher.onKc.AddListener(() =>
            {
                RvolutionBusiness.Instance.SwitchTradeshowMode();
            });

            KceeHelper nyanCatcher = gameObject.AddComponent<KceeHelper>();
            // Shares its first four keys, up, up, down, down, with the administrator sequence and
            // differs after them; its listener instantiates the other/NyanPlace! prefab as a child
            // of this GameObject.
            nyanCatcher.keycodes = new[]
            {
                InputEnum.Up,
                InputEnum.Up,
                InputEnum.Down,
                InputEnum.Down,
                InputEnum.Left,
                InputEnum.Right,
                InputEnum.Left,
                InputEnum.Right
            };
            nyanCatcher.onKc = new UnityEngine.Events.UnityEvent();
            nyanCatcher.onKc.AddListener(() =>
            {
                GameObject sound = GUIHelper.Instanciate(GUIHelper.GetPrefab("other/NyanPlace!"), gameObject);
            });
        }

        /// <summary>
        /// Each getter builds a new array on every call; the names and positions shown on screen
        /// come only from these literals.
        /// </summary>
        private static Member[] GetManagementMembers()
        {
            Member[] member = new Member[] {
                new Member("Alain MOREAU", "Chief Executive Officer"),
                new Member("Bruno LEFEVRE", "Head Of Operation"),
                new Member("Claire DUBOIS", "Chief Strategy Officer"),
                new Member("Denis MARTIN", "Marketing & Design Director"),
                new Member("Eric GIRARD", "IT Service Manager")
            };
            return member;
        }

        private static Member[] GetStaffMembers()
        {
            Member[] member = new Member[] {
                new Member("Fabien ROUX", "Unity Developer"),
                new Member("Gilles BLANC", "Unity Developer"),
                new Member("Hugo FONTAINE", "Unity Developer")
            };
            return member;
        }
        private static Member[] GetPreviousStaffMembers()
        {
            Member[] member = new Member[] {
                new Member("Ivan PERRIN", "Product Owner"),
                new Member("Jean SIMON", "IT Service Manager"),
                new Member("Karim LAMBERT", "Developer"),
                new Member("Leo GARNIER", "Unity Developer"),
                new Member("Marc FAURE", "Unity Developer"),
                new Member("Nicolas ROBIN", "Unity Developer"),
                new Member("Olivier MERCIER", "Unity Developer"),
                new Member("Pascal BOYER", "Unity Developer"),
                new Member("Quentin CARON", "Unity Developer"),
                new Member("Romain DUPUIS", "Unity Developer Intern"),
                new Member("Sophie SIMON", "Customer Support"),
                new Member("Thomas LEGRAND", "Customer Support"),
                new Member("Ulysse MEUNIER", "Customer Support"),
                new Member("Victor BRUN", "Customer Support")
            };
            return member;
        }
    }

    /// <summary>
    /// Plain name and position pair read by InitMembersOfCategory; both setters are public and
    /// nothing checks for null.
    /// </summary>
    public class Member
    {
        public string Name { get; set; }
        public string Position { get; set; }

        public Member(string name, string position)
        {
            Name = name;
            Position = position;
        }
    }
}
