/*
 * Renders a mesh supplied from outside as a uGUI element. It generates no vertices itself and
 * instead hands sharedMesh to its CanvasRenderer during the pre-render rebuild, unless culled, and
 * again every frame in Update, so the owner only has to keep sharedMesh filled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DragonBones
{
    [DisallowMultipleComponent]
	[ExecuteInEditMode]
    [RequireComponent(typeof(CanvasRenderer), typeof(RectTransform))]
    public class UnityUGUIDisplay : MaskableGraphic
    {
        [HideInInspector]
        public Mesh sharedMesh;

        private Texture _texture;

        /// <inheritDoc />
		public override Texture mainTexture
		{
			get
			{
                return _texture == null ? material.mainTexture : _texture;
			}
		}

		public Texture texture
		{
			set
			{
                // Equal assignments return early so the material is not marked dirty without need.
                if (_texture == value)
                {
                    return;
                }

                _texture = value;
				SetMaterialDirty();
			}
			get
			{
				return _texture;
			}
		}

		/// <inheritDoc />
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}

		/// <inheritDoc />
		public override void Rebuild(CanvasUpdate update)
		{
			base.Rebuild(update);

			if (canvasRenderer.cull)
			{
				return;
			}

			if (update == CanvasUpdate.PreRender)
			{
                canvasRenderer.SetMesh(sharedMesh);
			}
		}

        private void Update()
        {
            canvasRenderer.SetMesh(sharedMesh);
        }
    }
}
