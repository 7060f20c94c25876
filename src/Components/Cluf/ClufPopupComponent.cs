/*
 * Shows the terms popup in French or English, chosen by the last culture used, and scrolls it with
 * the up and down inputs. It subscribes to static InputsController events in Start and removes
 * them when the object is destroyed, whether through Back or otherwise. ClufPopupSection holds one
 * section's title and paragraphs, and ClufData builds three French sections in order.
 * ClufSectionComponent displays one such section.
 */
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Cluf
{
    public class ClufPopupComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject FrenchContent;
        [SerializeField]
        private GameObject EnglishContent;
        public ScrollRect ScrollRect;
        public GameObject ClufSection;

        /// <summary>
        /// Scroll change per input event, in normalized units where 1 is the top and 0 the bottom,
        /// so 100 presses cross the whole content.
        /// </summary>
        const float ScrollStep = 0.01f;

        void Start()
        {
            // Only the exact culture string fr-FR selects French; any other value, including null,
            // shows English.
            if (RvolutionBusiness.Instance.Configuration.LastCultureUsed == "fr-FR")
            {
                FrenchContent.SetActive(true);
            }
            else
            {
                EnglishContent.SetActive(true);
            }

            // These events are static, so they keep these handlers after this object is gone
            // unless the handlers are removed.
            InputsController.OnUp += OnUpInput;
            InputsController.OnDown += OnDownInput;
        }

        private void OnDestroy()
        {
            // Removes the handlers however the object comes to be destroyed.
            InputsController.OnUp -= OnUpInput;
            InputsController.OnDown -= OnDownInput;
        }

        void OnDownInput()
        {
            // Down moves toward the bottom; the clamp keeps the position within 0..1, e.g. 0.005 -
            // 0.01 gives 0.
            ScrollRect.verticalNormalizedPosition = Mathf.Clamp(ScrollRect.verticalNormalizedPosition - ScrollStep, 0, 1);
        }

        void OnUpInput()
        {
            // Up moves toward the top, e.g. 0.995 + 0.01 clamps to 1.
            ScrollRect.verticalNormalizedPosition = Mathf.Clamp(ScrollRect.verticalNormalizedPosition + ScrollStep, 0, 1);
        }

        public void Back()
        {
            // Destroy is deferred to the end of the frame, so the unsubscribe lines below still
            // run before the object disappears.
            Destroy(this.gameObject);
            InputsController.OnUp -= OnUpInput;
            InputsController.OnDown -= OnDownInput;
        }

        private List<ClufPopupSection> ClufData()
        {
            // Each title carries bold rich-text tags, and the remaining arguments become that
            // section's paragraphs, in order.
            var clufData = new List<ClufPopupSection>();
            clufData.Add(new ClufPopupSection("<b>Article 1 : Définitions</b>",
                "Pour les besoins des présentes conditions générales d'utilisation, les mots débutant par une lettre majuscule auront la définition conventionnelle suivante :",
                "\"Appareil\" : tout appareil (notamment : lecteur multimédia, ordinateur personnel, téléphone mobile, tablette numérique) compatible avec le Service et explicitement pris en charge par la Société, à l'exclusion de tous appareils dont la compatibilité avec le Service n'a pas été expressément portée à la connaissance des Utilisateurs par la Société ;",
                "\"Conditions\" : les présentes conditions générales d'utilisation ;",
                "\"Contenu\" :\ttout contenu (défini comme des fichiers de données, des applications, du texte écrit, un logiciel d'appareil mobile, de la musique, des fichiers audio ou d'autres sons, des photographies, des vidéos ou d'autres images) acheté par un Utilisateur via le service \"Valvatro Market\" ;"
            ));
            clufData.Add(new ClufPopupSection("<b>Article 2 : Utilisation des Services</b>",
                "Vous devez respecter les règles applicables aux Services.",
                "N’utilisez pas les Services de façon impropre. Ne tentez pas, par exemple, de produire des interférences avec les Services ou le Logiciel ou d’y accéder en utilisant une méthode autre que l’interface et les instructions que nous mettons à votre disposition à cet effet. N'essayez pas d'utiliser des Services ou les Logiciels avec des Appareils non-pris en charge. Vous ne devez utiliser les Services que dans le respect des lois en vigueur, y compris les lois et réglementations applicables concernant le contrôle des exportations et ré-exportations. Nous pouvons suspendre ou cesser la fourniture de nos Services si vous ne respectez pas les conditions ou règlements applicables, ou si nous détectons une suspicion d’utilisation impropre.",
                "L’utilisation de Services ne vous confère aucun droit de propriété intellectuelle ni sur les Services, ni sur les Logiciels, ni sur les contenus auxquels vous accédez. Vous ne devez utiliser aucun contenu obtenu par l’intermédiaire de nos Services sans l’autorisation du propriétaire dudit contenu, à moins d’y être autorisé par la loi. Ces Conditions ne vous confèrent pas le droit d’utiliser une quelconque marque ou un quelconque logo utilisé par nos soins pour identifier les Services, le Logiciel ou la Société. Vous n’êtes pas autorisé à supprimer, masquer ou modifier les textes (notamment juridiques) affichés lors de l'utilisation des Services."
            ));
            clufData.Add(new ClufPopupSection("<b>Article 3 : Votre compte auprès de la Société</b>",
                "Vous pouvez avoir besoin d’un compte ouvert auprès de la Société pour utiliser certains de nos Services. Ce compte peut être créé par vous-même ou vous être attribué par un administrateur. Si votre compte vous a été attribué par un administrateur, il se peut que des conditions d’utilisation différentes ou additionnelles s’appliquent et que votre administrateur puisse accéder à votre compte ou le désactiver.",
                "Votre compte peut avoir d'autres dénominations, comme compte Valvatro, ou compte Valvatro Market."
            ));
            return clufData;
        }
    }

    public class ClufPopupSection
    {
        public string Title { get; private set; }
        public string[] BlockText { get; private set; }

        /// <summary>
        /// params collects every argument after the title into BlockText, in the order given, so a
        /// section may have any number of paragraphs.
        /// </summary>
        public ClufPopupSection(string title, params string[] blocktexts)
        {
            Title = title;
            BlockText = blocktexts;
        }
    }
}
