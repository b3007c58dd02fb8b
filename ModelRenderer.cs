/*
 * Declares a static DrawModel helper that takes a model with its world, view and projection
 * matrices, and returns without drawing anything.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Model = Microsoft.Xna.Framework.Graphics.Model;

namespace Avatar_Showdown
{ 
    static class ModelRenderer
    {
        public static void DrawModel(Model model, Matrix world, Matrix view, Matrix projection)
        {
        } 
        
    }
}
