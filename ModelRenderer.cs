using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Model = Microsoft.Xna.Framework.Graphics.Model;

namespace Avatar_Showdown
{ 
    static class ModelRenderer
    {
        /// <summary>
        /// The body is empty, so calling this draws nothing.
        /// </summary>
        public static void DrawModel(Model model, Matrix world, Matrix view, Matrix projection)
        {
        } 
        
    }
}
