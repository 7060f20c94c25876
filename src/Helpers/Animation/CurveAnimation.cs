using UnityEngine;

namespace Assets.Scripts.Helpers.Animation
{
    /// <summary>
    /// Classe permettant de définir une courbe pour nos animations.
    /// </summary>
    public class CurveAnimation : MonoBehaviour {
        /// <summary>
        /// Courbe de notre animation
        /// </summary>
        public AnimationCurve Curve;
        /// <summary>
        /// Le point de départ absolu de la courbe.
        /// </summary>
        public Vector2 Min;
        /// <summary>
        /// Le point d'arrivé absolu de la courbe.
        /// </summary>
        public Vector2 Max;

	    /// <summary>
        /// Cette fonction permet à partir d'une position absolue X de récupérer la position absolue Y.
        /// </summary>
        /// <param name="x">La position horizontale absolue</param>
        /// <returns>La position verticale absolue correspondante</returns>
        public float GetYFromX(float x)
        {
            // Absolute X goes to the curve's abscissa, then the curve is evaluated and the result
            // mapped back to absolute Y.
            return GetYfromOrdinate(Curve.Evaluate(GetAbscissFromX(x)));            
        }

        /// <summary>
        /// Cette fonction permet de récupérer la position verticale absolue à l'aide d'une abscisse de la courbe.
        /// </summary>
        /// <param name="absciss">Abscisse de la courbe</param>
        /// <returns>La position verticale absolue correspondante</returns>
        public float GetYFromAbsciss(float absciss)
        {
            return GetYfromOrdinate(Curve.Evaluate(absciss));
        }
       
        /// <summary>
        /// Cette fonction permet de récupérer l'abscisse de la courbe à l'aide d'une position horizontale absolue.
        /// </summary>
        /// <param name="x">La position horizontale absolue</param>
        /// <returns>L'abscisse correspondante</returns>
        public float GetAbscissFromX(float x)
        {
            // Normalises X to the box width. For example, with Min.x 100 and Max.x 300, an x of
            // 200 gives 0.5.
            return (x - Min.x)/Mathf.Abs(Max.x-Min.x);
        }

        /// <summary>
        /// Cette fonction permet de récupérer l'ordonnée de la courbe à l'aide d'une position verticale absolue.
        /// </summary>
        /// <param name="y">La position verticale absolue</param>
        /// <returns>L'absonnée correspondante</returns>
        public float GetOrdinateFromY(float y)
        {
            // The same normalisation on Y. The absolute value keeps the span positive even when
            // Max is below Min.
            return (y - Min.y) / Mathf.Abs(Max.y - Min.y);
        }

        /// <summary>
        /// Cette fonction permet à partir d'une abscisse de la courbe de récupérer la position absolue X.
        /// </summary>
        /// <param name="absciss">Abscisse de la courbe</param>
        /// <returns>La position horizontale absolue correspondante</returns>
        public float GetXFromAbsciss(float absciss)
        {
            // The inverse of GetAbscissFromX, but it always grows from Min, even when Max lies
            // before Min.
            return Min.x + absciss * Mathf.Abs(Max.x-Min.x);
        }

        /// <summary>
        /// Cette fonction permet à partir d'une ordonnée de la courbe de récupérer la position absolue Y.
        /// </summary>
        /// <param name="ordinate">Ordonnée de la courbe</param>
        /// <returns>La position verticale absolue correspondante</returns>
        public float GetYfromOrdinate(float ordinate)
        {
            // For example, with Min.y 10 and Max.y 50, an ordinate of 0.25 gives 20.
            return Min.y + ordinate*Mathf.Abs(Max.y-Min.y);
        }
    }
}
