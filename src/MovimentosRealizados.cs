using UnityEngine;

/// <summary>
/// One completed move, kept so that Undo Movement can replay it backwards: the squares, the
/// mover's type and colour, the type that stood on the destination, and the special move flags.
/// </summary>
public class MovimentosRealizados
{
    public Vector2 origem;
    public Vector2 destino;
    public PecasTipo qualTipo;
    public PecasTipo qualTipoDestino;
    public PecasTipoCor qualCor;
    public bool enPassant;
    public bool roqueGrande;
    public bool roquePequeno;

    public MovimentosRealizados(Vector2 origem, Vector2 destino, PecasTipo qualTipo, PecasTipo qualTipoDestino, PecasTipoCor qualCor, bool enPassant, bool roqueGrande, bool roquePequeno)
    {
        this.origem = origem;
        this.destino = destino;
        this.qualTipo = qualTipo;
        this.qualTipoDestino = qualTipoDestino;
        this.qualCor = qualCor;
        this.enPassant = enPassant;
        this.roqueGrande = roqueGrande;
        this.roquePequeno = roquePequeno;
    }
}
