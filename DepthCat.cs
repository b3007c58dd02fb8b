/*
 * Ordered enum of 27 values from A_front (0) to Z_back (26), with Middle (13) between M and N.
 */
namespace Avatar_Showdown
{
    enum DepthCat
    {
        A_front,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J,
        K,
        L,
        M, 
        Middle,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Y,
        Z_back,        
    }
}
