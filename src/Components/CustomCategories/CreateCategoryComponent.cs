/*
 * Hosts the custom category form, holding a name field and an image preview, and lets a caller
 * coroutine wait until the object is destroyed, which cancelling triggers.
 */
namespace Assets.Scripts.Components.CustomCategories
{
	using Assets.Scripts.Controllers;
	using Assets.Scripts.Helpers;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class CreateCategoryComponent : MonoBehaviour
	{
		public InputField CategoryNameField;
		public Image CategoryImagePreview;

		bool _isDisposed;

		void Start()
		{
			_isDisposed = false;
		}

		void OnDestroy()
		{
			_isDisposed = true;
		}

		/// <summary>
		/// Yields once per frame until OnDestroy has run.
		/// </summary>
		public IEnumerator WaitForClose()
		{
			while (!_isDisposed)
			{
				yield return null;
			}
		}

		public void OpenCategoryImagePicker()
		{
		}

		public void CancelCustomCategoryCreation()
		{
			Destroy(gameObject);
		}

		public void CreateThisNewCategory()
		{
		}
	}
}
