using UnityEngine;

/// <summary>
/// One square of the board model: its highlight plane, the piece standing on it, and the flags
/// the current selection's rules set on it.
/// </summary>
public class MapManagerPosicoes
{
    public GameObject planoInferior;
    public GameObject peca;
    public PecasTipo pecaTipo = PecasTipo.vazio;
    public PecasTipoCor cor = PecasTipoCor.inexistente;
    public bool podeReceberAcao = false;
    public bool enPassant = false;
    public bool roqueGrande = false;
    public bool roquePequeno = false;
}
