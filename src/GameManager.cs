/*
 * Runs a two-player chess game on one device. It builds an 8 by 8 board of piece objects and
 * highlight planes, turns clicks or touches into raycasts, marks the squares the selected piece
 * can reach, and animates moves with iTween while keeping the board array and a move history in
 * step. Control passes through a small state machine driven from Update: it goes from choosing a
 * piece (state 100) to choosing a marked square (state 200) and back. The board array, the history
 * and corJogador are shared by all of it: the rule methods read corJogador as the mover's color
 * and flag squares, and MovimentacaoPeca reads those flags, records or reverses the move, then
 * switches the turn. Input is gated by podeRealizarAcao, which each move clears and the moving
 * piece's tween sets again when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// When true, DebugTabuleiro writes the board to the console after setup and after each move or
    /// undo. When false it returns at once.
    /// </summary>
    public bool debugTabuleiro = false;
    /// <summary>
    /// Prefab instantiated once per square as its highlight. RestartandoTabuleiro fades every copy
    /// to transparent, and MostrandoOpcoesPecaAtual fades the reachable ones to half opacity.
    /// </summary>
    public GameObject planoInferior;
    public GameObject refOrganizacao;
    /// <summary>
    /// Optional effect prefab spawned where a piece is captured. Every use checks it for null, so
    /// leaving it empty only drops the effect.
    /// </summary>
    public GameObject partDestruicao;
    /// <summary>
    /// VoltandoTela rotates this about its vertical axis to 0 or 180 degrees, so the view turns to
    /// face the side whose turn it is.
    /// </summary>
    public GameObject cameraPivo;
    /// <summary>
    /// Overlay faded to half opacity at each change of turn and faded back to clear after the
    /// camera has turned.
    /// </summary>
    public GameObject fundoPreto;
    /// <summary>
    /// Victory panels. Both are hidden at start and on undo, and one is shown when a king is
    /// captured, chosen by the color that made the capture.
    /// </summary>
    public GameObject winBlack, winWhite;
    /// <summary>
    /// Each entry supplies a piece type with its white and black prefab. Setup and undo look
    /// entries up by type, so their order does not matter, and a type left out of the array leaves
    /// its starting squares empty.
    /// </summary>
    public Pecas[] pecasPossiveis = new Pecas[6];
    /// <summary>
    /// Color whose turn it is. Every rule method treats it as the moving side's color, and
    /// MovimentacaoPeca flips it after each move or undo, so with this default white moves first.
    /// </summary>
    public PecasTipoCor corJogador = PecasTipoCor.brancas;
    private int largura = 8;
    private int altura = 8;
    /// <summary>
    /// Seconds of play shown by OnGUI. Update adds to it only while podeRealizarAcao is true, so
    /// the opening delay and move animations are not counted.
    /// </summary>
    private float tempoDecorrido = 0;
    /// <summary>
    /// Input gate. It is false for two seconds after Start and while a moved piece is animating.
    /// While false it also hides the Restart button, the timer and the Undo button.
    /// </summary>
    private bool podeRealizarAcao = false;
    /// <summary>
    /// Derived from movimentosFeitos at the end of MovimentacaoPeca, so undoing a king's only move
    /// gives the right back. Read by the castling checks in RegrasRei: while false, the king's side
    /// may castle as long as the squares between king and rook are empty and the rook has not moved.
    /// </summary>
    private bool reiBrancoJaMoveu = false;
    /// <summary>
    /// Counterpart of reiBrancoJaMoveu for the black king, derived from the history in the same
    /// way.
    /// </summary>
    private bool reiPretoJaMoveu = false;
    /// <summary>
    /// Set when a king is captured. While it is true, JogadorUmEscolhaPeca ignores input; the Undo
    /// button clears it.
    /// </summary>
    private bool terminouJogo = false;
    private bool brancasGanhou = false;
    /// <summary>
    /// State machine value: 0 before the first frame, 100 while a piece is being chosen, 200 while
    /// a destination is being chosen.
    /// </summary>
    private int maquinaDeEstados = 0;
    /// <summary>
    /// Board coordinates of the selected piece, with world z stored as y. The en passant checks and
    /// the capture branch of MovimentacaoPeca read it.
    /// </summary>
    private Vector2 pecaEscolhida;
    /// <summary>
    /// Scene object of the piece being moved. It is taken before the board entries are cleared, so
    /// it can be placed at the destination, or back at the origin on undo.
    /// </summary>
    private GameObject pecaEscolhidaObj;
    /// <summary>
    /// Indexed [x, y], where x is world x and y is world z. Each square holds its piece object, its
    /// highlight plane, the piece type and color, and the flags set by the rule methods.
    /// </summary>
    private MapManagerPosicoes[,] tabuleiro;
    /// <summary>
    /// Every move made, in order. The last entry is what Undo reverses, and castling rights and en
    /// passant are worked out from this list.
    /// </summary>
    private List<MovimentosRealizados> movimentosFeitos;

    /// <summary>
    /// Set in Awake, which Unity runs on every object in the scene before any Start, so other
    /// scripts can use Instance from their own Start.
    /// </summary>
    private static GameManager instance;
    public static GameManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Start resets these flags explicitly. corJogador keeps its serialized value, and Restart
        // reloads the scene to get a fresh one.
        reiBrancoJaMoveu = false;
        reiPretoJaMoveu = false;
        podeRealizarAcao = false;
        terminouJogo = false;
        brancasGanhou = false;
        winBlack.SetActive(false);
        winWhite.SetActive(false);
        tempoDecorrido = 0;
        // Setup runs before input opens. It creates the pieces and the history list that OnGUI and
        // the rule methods read.
        IniciandoTabuleiro();
        // Input stays off for two seconds after setup. Invoke finds the method by its string name,
        // so the string must match the method below exactly.
        Invoke("IniciandoPossibilidadeDeMovimentacao", 2f);
    }

    void IniciandoPossibilidadeDeMovimentacao()
    {
        // Opens input, which also starts the timer and shows the GUI buttons.
        podeRealizarAcao = true;
    }

    void Update()
    {
        if (podeRealizarAcao)
        {
            tempoDecorrido += Time.deltaTime;
        }
        // The state machine runs every frame even while input is off. During animations the state
        // is 100, and its handler returns while podeRealizarAcao is false.
        MaquinaDeEstados();
    }

    /// <summary>
    /// Immediate-mode GUI, which can run more than once per frame. A button returns true only on
    /// the event in which it is clicked, so each action runs once per click.
    /// </summary>
    void OnGUI()
    {
        Utils.skinEspecial.button.fontSize = (int)Utils.H(14);
        if (podeRealizarAcao)
        {
            if (GUI.Button(new Rect(Utils.W(10), Utils.H(10), Utils.W(150), Utils.H(40)), "Restart", Utils.skinEspecial.button))
            {
                // Reloading the current scene discards the board, the history and every field, and
                // Start then builds a new game.
                Application.LoadLevel(Application.loadedLevelName);
            }
            Rect r = new Rect(Utils.W(10), Utils.H(60), Utils.W(150), Utils.H(50));
            // The label style belongs to a skin reached through the Utils class, so its color and
            // size are saved here and put back after drawing. This keeps the change to this one
            // label.
            Color old = Utils.skinEspecial.label.normal.textColor;
            int oldFontSize = Utils.skinEspecial.label.fontSize;
            Utils.skinEspecial.label.fontSize = (int)Utils.H(20f);
            Utils.skinEspecial.label.normal.textColor = Color.white;
            GUI.Label(r, "Time: " + Utils.SecondsToString(tempoDecorrido, SimpleTimeFormat._00m_00s), Utils.skinEspecial.label);
            Utils.skinEspecial.label.normal.textColor = old;
            Utils.skinEspecial.label.fontSize = oldFontSize;
        }
        // Undo is offered only when there is a move to take back and no piece is animating.
        if (movimentosFeitos.Count > 0 && podeRealizarAcao)
        {
            if (GUI.Button(new Rect(Screen.width - Utils.W(160), Utils.H(10), Utils.W(150), Utils.H(40)), "Undo Movement", Utils.skinEspecial.button))
            {
                // Undo can reverse a king capture, so the win panels and the game-over flag are
                // cleared before the move is replayed backwards.
                winBlack.SetActive(false);
                winWhite.SetActive(false);
                terminouJogo = false;
                // Replays the last recorded move from its destination to its origin with
                // voltandoTempo true. MovimentacaoPeca then restores any captured piece or moved
                // rook, removes the entry from the history and hands the turn back.
                MovimentacaoPeca(movimentosFeitos[movimentosFeitos.Count - 1].destino, movimentosFeitos[movimentosFeitos.Count - 1].origem, movimentosFeitos[movimentosFeitos.Count - 1].enPassant, true, movimentosFeitos[movimentosFeitos.Count - 1].roqueGrande, movimentosFeitos[movimentosFeitos.Count - 1].roquePequeno);
            }
        }
    }

    /// <summary>
    /// Builds the board in three passes: every square empty with its highlight plane, then pawns on
    /// rows 1 and 6, then the back rows 0 and 7. Pieces and planes are created at world (x, y) in
    /// the horizontal plane, so an object's x and z are its board indices, and every raycast
    /// handler relies on this.
    /// </summary>
    void IniciandoTabuleiro()
    {
        // These three empty parents under refOrganizacao only group the spawned objects in the
        // scene hierarchy.
        GameObject paiPecasBrancas = new GameObject();
        paiPecasBrancas.name = "Peças Brancas";
        paiPecasBrancas.transform.parent = refOrganizacao.transform;
        GameObject paiPecasPretas = new GameObject();
        paiPecasPretas.name = "Peças Pretas";
        paiPecasPretas.transform.parent = refOrganizacao.transform;
        GameObject paiFundosVermelhos = new GameObject();
        paiFundosVermelhos.name = "Fundos Vermelhos";
        paiFundosVermelhos.transform.parent = refOrganizacao.transform;
        // The array is created from largura and altura, but the starting squares and the rules'
        // fixed rows and columns assume 8, so both sizes must stay 8.
        tabuleiro = new MapManagerPosicoes[largura,altura];
        // preenchendo o tabuleiro com os dados padrões
        for(int x = 0; x < largura; x++)
        {
            for(int y = 0; y < altura; y++)
            {
                tabuleiro[x,y] = new MapManagerPosicoes();
                // The plane sits just above height 0 at the square's x and z. A click on an empty
                // square is turned back into board indices from the plane's position.
                tabuleiro[x,y].planoInferior = Instantiate(planoInferior, new Vector3(x,0.03608865f,y), planoInferior.transform.rotation) as GameObject;
                tabuleiro[x,y].planoInferior.tag = "FundoVermelho";
                tabuleiro[x,y].pecaTipo = PecasTipo.vazio;
                tabuleiro[x,y].cor = PecasTipoCor.inexistente;
                tabuleiro[x,y].planoInferior.transform.parent = paiFundosVermelhos.transform;
            }
        }

        // Iniciando os peões
        for(int x = 0; x < largura; x++)
        {
            // For each column the array is scanned for the pawn entry, which places a white pawn
            // on row 1 and a black pawn on row 6.
            for(int y = 0; y < pecasPossiveis.Length; y++)
            {
                if(pecasPossiveis[y].tipo == PecasTipo.peao)
                {
                    tabuleiro[x,1].peca = Instantiate(pecasPossiveis[y].prefabBrancas, new Vector3(x,0,1f), pecasPossiveis[y].prefabBrancas.transform.rotation) as GameObject;
                    tabuleiro[x,1].pecaTipo = PecasTipo.peao;
                    tabuleiro[x,1].peca.transform.parent = paiPecasBrancas.transform;
                    tabuleiro[x,1].cor = PecasTipoCor.brancas;
                    tabuleiro[x,6].peca = Instantiate(pecasPossiveis[y].prefabPretas, new Vector3(x,0,6f), pecasPossiveis[y].prefabPretas.transform.rotation) as GameObject;
                    tabuleiro[x,6].pecaTipo = PecasTipo.peao;
                    tabuleiro[x,6].peca.transform.parent = paiPecasPretas.transform;
                    tabuleiro[x,6].cor = PecasTipoCor.pretas;
                }
            }
        }
        // Iniciando o resto das peças
        for(int y = 0; y < pecasPossiveis.Length; y++)
        {
            // Each remaining type fills its fixed squares for both colors: rooks in columns 0 and
            // 7, knights in 1 and 6, bishops in 2 and 5, the queen in 3 and the king in 4, on row
            // 0 for white and row 7 for black.
            switch(pecasPossiveis[y].tipo)
            {
                case PecasTipo.torre:
                    tabuleiro[0,0].peca = Instantiate(pecasPossiveis[y].prefabBrancas, new Vector3(0,0,0), pecasPossiveis[y].prefabBrancas.transform.rotation) as GameObject;
                    tabuleiro[0,0].pecaTipo = PecasTipo.torre;
                    tabuleiro[0,0].peca.transform.parent = paiPecasBrancas.transform;
                    tabuleiro[0,0].cor = PecasTipoCor.brancas;
                    
                    tabuleiro[7,0].peca = Instantiate(pecasPossiveis[y].prefabBrancas, new Vector3(7,0,0), pecasPossiveis[y].prefabBrancas.transform.rotation) as GameObject;
                    tabuleiro[7,0].pecaTipo = PecasTipo.torre;
                    tabuleiro[7,0].peca.transform.parent = paiPecasBrancas.transform;
                    tabuleiro[7,0].cor = PecasTipoCor.brancas;

                    tabuleiro[0,7].peca = Instantiate(pecasPossiveis[y].prefabPretas, new Vector3(0,0,7), pecasPossiveis[y].prefabPretas.transform.rotation) as GameObject;
                    tabuleiro[0,7].pecaTipo = PecasTipo.torre;
                    tabuleiro[0,7].peca.transform.parent = paiPecasPretas.transform;
                    tabuleiro[0,7].cor = PecasTipoCor.pretas;

                    tabuleiro[7,7].peca = Instantiate(pecasPossiveis[y].prefabPretas, new Vector3(7,0,7), pecasPossiveis[y].prefabPretas.transform.rotation) as GameObject;
                    tabuleiro[7,7].pecaTipo = PecasTipo.torre;
                    tabuleiro[7,7].peca.transform.parent = paiPecasPretas.transform;
                    tabuleiro[7,7].cor = PecasTipoCor.pretas;
                break;
                case PecasTipo.cavalo:
                    tabuleiro[1,0].peca = Instantiate(pecasPossiveis[y].prefabBrancas, new Vector3(1,0,0), pecasPossiveis[y].prefabBrancas.transform.rotation) as GameObject;
                    tabuleiro[1,0].pecaTipo = PecasTipo.cavalo;
                    tabuleiro[1,0].peca.transform.parent = paiPecasBrancas.transform;
                    tabuleiro[1,0].cor = PecasTipoCor.brancas;

                    tabuleiro[6,0].peca = Instantiate(pecasPossiveis[y].prefabBrancas, new Vector3(6,0,0), pecasPossiveis[y].prefabBrancas.transform.rotation) as GameObject;
                    tabuleiro[6,0].pecaTipo = PecasTipo.cavalo;
                    tabuleiro[6,0].peca.transform.parent = paiPecasBrancas.transform;
                    tabuleiro[6,0].cor = PecasTipoCor.brancas;

                    tabuleiro[1,7].peca = Instantiate(pecasPossiveis[y].prefabPretas, new Vector3(1,0,7), pecasPossiveis[y].prefabPretas.transform.rotation) as GameObject;
                    tabuleiro[1,7].pecaTipo = PecasTipo.cavalo;
                    tabuleiro[1,7].peca.transform.parent = paiPecasPretas.transform;
                    tabuleiro[1,7].cor = PecasTipoCor.pretas;

                    tabuleiro[6,7].peca = Instantiate(pecasPossiveis[y].prefabPretas, new Vector3(6,0,7), pecasPossiveis[y].prefabPretas.transform.rotation) as GameObject;
                    tabuleiro[6,7].pecaTipo = PecasTipo.cavalo;
                    tabuleiro[6,7].peca.transform.parent = paiPecasPretas.transform;
                    tabuleiro[6,7].cor = PecasTipoCor.pretas;
                break;
                case PecasTipo.bispo:
                    tabuleiro[2,0].peca = Instantiate(pecasPossiveis[y].prefabBrancas, new Vector3(2,0,0), pecasPossiveis[y].prefabBrancas.transform.rotation) as GameObject;
                    tabuleiro[2,0].pecaTipo = PecasTipo.bispo;
                    tabuleiro[2,0].peca.transform.parent = paiPecasBrancas.transform;
                    tabuleiro[2,0].cor = PecasTipoCor.brancas;

                    tabuleiro[5,0].peca = Instantiate(pecasPossiveis[y].prefabBrancas, new Vector3(5,0,0), pecasPossiveis[y].prefabBrancas.transform.rotation) as GameObject;
                    tabuleiro[5,0].pecaTipo = PecasTipo.bispo;
                    tabuleiro[5,0].peca.transform.parent = paiPecasBrancas.transform;
                    tabuleiro[5,0].cor = PecasTipoCor.brancas;

                    tabuleiro[2,7].peca = Instantiate(pecasPossiveis[y].prefabPretas, new Vector3(2,0,7), pecasPossiveis[y].prefabPretas.transform.rotation) as GameObject;
                    tabuleiro[2,7].pecaTipo = PecasTipo.bispo;
                    tabuleiro[2,7].peca.transform.parent = paiPecasPretas.transform;
                    tabuleiro[2,7].cor = PecasTipoCor.pretas;

                    tabuleiro[5,7].peca = Instantiate(pecasPossiveis[y].prefabPretas, new Vector3(5,0,7), pecasPossiveis[y].prefabPretas.transform.rotation) as GameObject;
                    tabuleiro[5,7].pecaTipo = PecasTipo.bispo;
                    tabuleiro[5,7].peca.transform.parent = paiPecasPretas.transform;
                    tabuleiro[5,7].cor = PecasTipoCor.pretas;
                break;
                case PecasTipo.rainha:
                    tabuleiro[3,0].peca = Instantiate(pecasPossiveis[y].prefabBrancas, new Vector3(3,0,0), pecasPossiveis[y].prefabBrancas.transform.rotation) as GameObject;
                    tabuleiro[3,0].pecaTipo = PecasTipo.rainha;
                    tabuleiro[3,0].peca.transform.parent = paiPecasBrancas.transform;
                    tabuleiro[3,0].cor = PecasTipoCor.brancas;

                    tabuleiro[3,7].peca = Instantiate(pecasPossiveis[y].prefabPretas, new Vector3(3,0,7), pecasPossiveis[y].prefabPretas.transform.rotation) as GameObject;
                    tabuleiro[3,7].pecaTipo = PecasTipo.rainha;
                    tabuleiro[3,7].peca.transform.parent = paiPecasPretas.transform;
                    tabuleiro[3,7].cor = PecasTipoCor.pretas;
                break;
                case PecasTipo.rei:
                    tabuleiro[4,0].peca = Instantiate(pecasPossiveis[y].prefabBrancas, new Vector3(4,0,0), pecasPossiveis[y].prefabBrancas.transform.rotation) as GameObject;
                    tabuleiro[4,0].pecaTipo = PecasTipo.rei;
                    tabuleiro[4,0].peca.transform.parent = paiPecasBrancas.transform;
                    tabuleiro[4,0].cor = PecasTipoCor.brancas;

                    tabuleiro[4,7].peca = Instantiate(pecasPossiveis[y].prefabPretas, new Vector3(4,0,7), pecasPossiveis[y].prefabPretas.transform.rotation) as GameObject;
                    tabuleiro[4,7].pecaTipo = PecasTipo.rei;
                    tabuleiro[4,7].peca.transform.parent = paiPecasPretas.transform;
                    tabuleiro[4,7].cor = PecasTipoCor.pretas;
                break;
            }
        }
        // The history starts empty. OnGUI reads its Count, and the pawn and castling rules read
        // its entries.
        movimentosFeitos = new List<MovimentosRealizados>();
        // Clears every square's flags and fades all planes to transparent, so the board starts
        // with nothing highlighted.
        RestartandoTabuleiro();
        DebugTabuleiro();
    }

    /// <summary>
    /// Resets the selection state on every square. It clears podeReceberAcao and the en passant and
    /// castling flags, and fades each plane to transparent over a quarter second. It is called
    /// after every move, undo and cancelled selection. Without it, a flag left over from an earlier
    /// selection would let a later click move to that square, or make an ordinary move count as en
    /// passant or castling.
    /// </summary>
    void RestartandoTabuleiro()
    {
        for(int x = 0; x < largura; x++)
        {
            for(int y = 0; y < altura; y++)
            {
                tabuleiro[x,y].podeReceberAcao = false;
                tabuleiro[x,y].enPassant = false;
                tabuleiro[x,y].roqueGrande = false;
                tabuleiro[x,y].roquePequeno = false;
                iTween.FadeTo(tabuleiro[x,y].planoInferior, iTween.Hash("a", 0f, "time", 0.25f, "easetype", iTween.EaseType.linear));
            }
        }
    }

    /// <summary>
    /// State 0 only moves on to 100. MostrandoOpcoesPecaAtual moves 100 to 200, and a move or a
    /// cancel moves back to 100.
    /// </summary>
    void MaquinaDeEstados()
    {
        switch(maquinaDeEstados)
        {
            case 0: // Estado de inicio
                maquinaDeEstados = 100;
            break;
            case 100: // estado que o jogador escolhe
                JogadorUmEscolhaPeca();
            break;
            case 200: // estado que o jogador escolhe
                JogadorUmEscolheDestino();
            break;
        }
    }

    /// <summary>
    /// Waits for a press and raycasts it into the scene. The press counts only if the object hit
    /// stands on a square holding a piece of the color to move. A hit on an empty square or on an
    /// opponent's piece is ignored, and the state stays at 100.
    /// </summary>
    void JogadorUmEscolhaPeca()
    {
        // prevent
        if(!podeRealizarAcao || terminouJogo)
        {
            return;
        }
        Vector3 posicaoPonteiroUsuario = Vector3.zero;
        bool clicou = false;
        // mobile
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                posicaoPonteiroUsuario = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
                clicou = true;
            }
        }
        // pc
        else if(Input.GetButtonDown("Fire1"))
        {
            posicaoPonteiroUsuario = Input.mousePosition;
            clicou = true;
        }
        if(!clicou)
        {
            return;
        }
        RaycastHit hit = new RaycastHit();
        // The first collider along the ray is used, whether it is a piece or a square's plane.
        Ray ray = Camera.main.ScreenPointToRay (posicaoPonteiroUsuario);
        if(Physics.Raycast(ray, out hit))
        {
            // The hit object's x and z, cut to integers, index the board. Pieces and planes are
            // placed on whole coordinates, so either one can be hit. An empty square has color
            // inexistente and is rejected here.
            if(tabuleiro[(int)hit.collider.gameObject.transform.position.x,(int)hit.collider.gameObject.transform.position.z].cor != corJogador)
            {
                return;
            }
            MostrandoOpcoesPecaAtual(hit);
        }
    }

    /// <summary>
    /// Marks the reachable squares, fades each marked plane to half opacity and switches to
    /// choosing a destination. A piece with no reachable square still enters state 200, and the
    /// next click then cancels.
    /// </summary>
    void MostrandoOpcoesPecaAtual(RaycastHit hit)
    {
        PosicoesPossiveisRetorno(hit.collider.gameObject);
        for(int x = 0; x < largura; x++)
        {
            for(int y = 0; y < altura; y++)
            {
                if(tabuleiro[x,y].podeReceberAcao)
                {
                    iTween.FadeTo(tabuleiro[x,y].planoInferior, iTween.Hash("a", 0.5f, "time", 0.25f, "easetype", iTween.EaseType.linear));
                }
            }
        }
        maquinaDeEstados = 200;
    }

    /// <summary>
    /// Stores the selected square in pecaEscolhida before dispatching on its piece type, because
    /// the pawn rules and MovimentacaoPeca read that field. Each rule method only sets
    /// podeReceberAcao and the special-move flags on squares; none of them moves anything.
    /// </summary>
    private void PosicoesPossiveisRetorno(GameObject pecaAtual)
    {
        pecaEscolhida = new Vector2(pecaAtual.transform.position.x, pecaAtual.transform.position.z);
        switch(tabuleiro[(int)pecaAtual.transform.position.x, (int)pecaAtual.transform.position.z].pecaTipo)
        {
            case PecasTipo.torre:
                RegrasTorre(pecaAtual);
            break;
            case PecasTipo.bispo:
                RegrasBispo(pecaAtual);
            break;
            case PecasTipo.rainha:
                RegrasRainha(pecaAtual);
            break;
            case PecasTipo.cavalo:
                RegrasCavalo(pecaAtual);
            break;
            case PecasTipo.rei:
                RegrasRei(pecaAtual);
            break;
            case PecasTipo.peao:
                RegrasPeao(pecaAtual);
            break;
        }
    }

    /// <summary>
    /// Walks the four diagonals outward from the bishop, one loop per direction. An empty square is
    /// marked and the walk goes on. The first occupied square is marked only if its color differs
    /// from corJogador, and the walk stops there. Squares past the edge fail the bounds checks and
    /// are skipped. Example: a bishop at (2,0), with (3,1) empty and a black pawn at (4,2), marks
    /// (3,1) and (4,2) going up and right, and nothing beyond.
    /// </summary>
    void RegrasBispo(GameObject pecaAtual)
    {
        for(int i = 1; i < 8; i++)
        {
            if((int)pecaAtual.transform.position.z + i >= 0)
            {
                if((int)pecaAtual.transform.position.z + i < altura)
                {
                    if((int)pecaAtual.transform.position.x + i >= 0)
                    {
                        if((int)pecaAtual.transform.position.x + i < largura)
                        {
                            if(tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z + i].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z + i].podeReceberAcao = true;
                            }
                            else
                            {
                                if(tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z + i].cor != corJogador)
                                {
                                    tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z + i].podeReceberAcao = true;
                                }
                                break;
                            }   
                        }
                    }
                }
            }
        }
        // Down and right: x grows while z shrinks.
        for(int i = 1; i < 8; i++)
        {
            if((int)pecaAtual.transform.position.z - i >= 0)
            {
                if((int)pecaAtual.transform.position.z - i < altura)
                {
                    if((int)pecaAtual.transform.position.x + i >= 0)
                    {
                        if((int)pecaAtual.transform.position.x + i < largura)
                        {
                            if(tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z - i].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z - i].podeReceberAcao = true;
                            }
                            else
                            {
                                if(tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z - i].cor != corJogador)
                                {
                                    tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z - i].podeReceberAcao = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Up and left: x shrinks while z grows.
        for(int i = 1; i < 8; i++)
        {
            if((int)pecaAtual.transform.position.z + i >= 0)
            {
                if((int)pecaAtual.transform.position.z + i < altura)
                {
                    if((int)pecaAtual.transform.position.x - i >= 0)
                    {
                        if((int)pecaAtual.transform.position.x - i < largura)
                        {
                            if(tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z + i].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z + i].podeReceberAcao = true;
                            }
                            else
                            {
                                if(tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z + i].cor != corJogador)
                                {
                                    tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z + i].podeReceberAcao = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Down and left: both coordinates shrink.
        for(int i = 1; i < 8; i++)
        {
            if((int)pecaAtual.transform.position.z - i >= 0)
            {
                if((int)pecaAtual.transform.position.z - i < altura)
                {
                    if((int)pecaAtual.transform.position.x - i >= 0)
                    {
                        if((int)pecaAtual.transform.position.x - i < largura)
                        {
                            if(tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z - i].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z - i].podeReceberAcao = true;
                            }
                            else
                            {
                                if(tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z - i].cor != corJogador)
                                {
                                    tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z - i].podeReceberAcao = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks four straight rays outward from the rook: toward higher x, lower x, higher z and lower
    /// z. Each walk marks empty squares, includes the first occupied square only if it holds the
    /// other color, then stops. So a rook at (0,0) with a pawn of its own color at (0,1) marks
    /// nothing toward higher z.
    /// </summary>
    void RegrasTorre(GameObject pecaAtual)
    {
        for(int i = (int)pecaAtual.transform.position.x + 1; i < largura; i++)
        {
            if(tabuleiro[i,(int)pecaAtual.transform.position.z].pecaTipo == PecasTipo.vazio)
            {
                tabuleiro[i,(int)pecaAtual.transform.position.z].podeReceberAcao = true;
            }
            else
            {
                if(tabuleiro[i,(int)pecaAtual.transform.position.z].cor != corJogador)
                {
                    tabuleiro[i,(int)pecaAtual.transform.position.z].podeReceberAcao = true;
                }
                break;
            }
        }
        for(int i = (int)pecaAtual.transform.position.x - 1; i >= 0; i--)
        {
            if(tabuleiro[i,(int)pecaAtual.transform.position.z].pecaTipo == PecasTipo.vazio)
            {
                tabuleiro[i,(int)pecaAtual.transform.position.z].podeReceberAcao = true;
            }
            else
            {
                if(tabuleiro[i,(int)pecaAtual.transform.position.z].cor != corJogador)
                {
                    tabuleiro[i,(int)pecaAtual.transform.position.z].podeReceberAcao = true;
                }
                break;
            }
        }
        for(int i = (int)pecaAtual.transform.position.z + 1; i < altura; i++)
        {
            if(tabuleiro[(int)pecaAtual.transform.position.x,i].pecaTipo == PecasTipo.vazio)
            {
                tabuleiro[(int)pecaAtual.transform.position.x,i].podeReceberAcao = true;
            }
            else
            {
                if(tabuleiro[(int)pecaAtual.transform.position.x,i].cor != corJogador)
                {
                    tabuleiro[(int)pecaAtual.transform.position.x,i].podeReceberAcao = true;
                }
                break;
            }
        }
        for(int i = (int)pecaAtual.transform.position.z - 1; i >= 0; i--)
        {
            if(tabuleiro[(int)pecaAtual.transform.position.x,i].pecaTipo == PecasTipo.vazio)
            {
                tabuleiro[(int)pecaAtual.transform.position.x,i].podeReceberAcao = true;
            }
            else
            {
                if(tabuleiro[(int)pecaAtual.transform.position.x,i].cor != corJogador)
                {
                    tabuleiro[(int)pecaAtual.transform.position.x,i].podeReceberAcao = true;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Combines the rook's four straight walks with the bishop's four diagonal walks. Each walk
    /// uses the same stop rule: mark empty squares, mark the first occupied square only if it is
    /// the other color, then stop.
    /// </summary>
    void RegrasRainha(GameObject pecaAtual)
    {
        for(int i = (int)pecaAtual.transform.position.x + 1; i < largura; i++)
        {
            if(tabuleiro[i,(int)pecaAtual.transform.position.z].pecaTipo == PecasTipo.vazio)
            {
                tabuleiro[i,(int)pecaAtual.transform.position.z].podeReceberAcao = true;
            }
            else
            {
                if(tabuleiro[i,(int)pecaAtual.transform.position.z].cor != corJogador)
                {
                    tabuleiro[i,(int)pecaAtual.transform.position.z].podeReceberAcao = true;
                }
                break;
            }
        }
        for(int i = (int)pecaAtual.transform.position.x - 1; i >= 0; i--)
        {
            if(tabuleiro[i,(int)pecaAtual.transform.position.z].pecaTipo == PecasTipo.vazio)
            {
                tabuleiro[i,(int)pecaAtual.transform.position.z].podeReceberAcao = true;
            }
            else
            {
                if(tabuleiro[i,(int)pecaAtual.transform.position.z].cor != corJogador)
                {
                    tabuleiro[i,(int)pecaAtual.transform.position.z].podeReceberAcao = true;
                }
                break;
            }
        }
        for(int i = (int)pecaAtual.transform.position.z + 1; i < altura; i++)
        {
            if(tabuleiro[(int)pecaAtual.transform.position.x,i].pecaTipo == PecasTipo.vazio)
            {
                tabuleiro[(int)pecaAtual.transform.position.x,i].podeReceberAcao = true;
            }
            else
            {
                if(tabuleiro[(int)pecaAtual.transform.position.x,i].cor != corJogador)
                {
                    tabuleiro[(int)pecaAtual.transform.position.x,i].podeReceberAcao = true;
                }
                break;
            }
        }
        for(int i = (int)pecaAtual.transform.position.z - 1; i >= 0; i--)
        {
            if(tabuleiro[(int)pecaAtual.transform.position.x,i].pecaTipo == PecasTipo.vazio)
            {
                tabuleiro[(int)pecaAtual.transform.position.x,i].podeReceberAcao = true;
            }
            else
            {
                if(tabuleiro[(int)pecaAtual.transform.position.x,i].cor != corJogador)
                {
                    tabuleiro[(int)pecaAtual.transform.position.x,i].podeReceberAcao = true;
                }
                break;
            }
        }
        // Diagonal walks, the same as in RegrasBispo.
        for(int i = 1; i < 8; i++)
        {
            if((int)pecaAtual.transform.position.z + i >= 0)
            {
                if((int)pecaAtual.transform.position.z + i < altura)
                {
                    if((int)pecaAtual.transform.position.x + i >= 0)
                    {
                        if((int)pecaAtual.transform.position.x + i < largura)
                        {
                            if(tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z + i].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z + i].podeReceberAcao = true;
                            }
                            else
                            {
                                if(tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z + i].cor != corJogador)
                                {
                                    tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z + i].podeReceberAcao = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        for(int i = 1; i < 8; i++)
        {
            if((int)pecaAtual.transform.position.z - i >= 0)
            {
                if((int)pecaAtual.transform.position.z - i < altura)
                {
                    if((int)pecaAtual.transform.position.x + i >= 0)
                    {
                        if((int)pecaAtual.transform.position.x + i < largura)
                        {
                            if(tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z - i].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z - i].podeReceberAcao = true;
                            }
                            else
                            {
                                if(tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z - i].cor != corJogador)
                                {
                                    tabuleiro[(int)pecaAtual.transform.position.x + i,(int)pecaAtual.transform.position.z - i].podeReceberAcao = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        for(int i = 1; i < 8; i++)
        {
            if((int)pecaAtual.transform.position.z + i >= 0)
            {
                if((int)pecaAtual.transform.position.z + i < altura)
                {
                    if((int)pecaAtual.transform.position.x - i >= 0)
                    {
                        if((int)pecaAtual.transform.position.x - i < largura)
                        {
                            if(tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z + i].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z + i].podeReceberAcao = true;
                            }
                            else
                            {
                                if(tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z + i].cor != corJogador)
                                {
                                    tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z + i].podeReceberAcao = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        for(int i = 1; i < 8; i++)
        {
            if((int)pecaAtual.transform.position.z - i >= 0)
            {
                if((int)pecaAtual.transform.position.z - i < altura)
                {
                    if((int)pecaAtual.transform.position.x - i >= 0)
                    {
                        if((int)pecaAtual.transform.position.x - i < largura)
                        {
                            if(tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z - i].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z - i].podeReceberAcao = true;
                            }
                            else
                            {
                                if(tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z - i].cor != corJogador)
                                {
                                    tabuleiro[(int)pecaAtual.transform.position.x - i,(int)pecaAtual.transform.position.z - i].podeReceberAcao = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Tries the eight L-shaped offsets from the knight; a jump ignores pieces in between. A target
    /// on the board is marked if it is empty or holds a color other than the knight's own. Example:
    /// a knight at (1,0) yields (0,2), (2,2) and (3,1); the other five offsets fall off the board.
    /// </summary>
    void RegrasCavalo(GameObject pecaAtual)
    {
        RegrasPossiveis novaRegra = new RegrasPossiveis();
        novaRegra.pecaTipo = PecasTipo.cavalo;
        novaRegra.posicoesPossiveis = new List<Vector2>();
        novaRegra.posicoesPossiveis.Add(new Vector2(-1f,2f));
        novaRegra.posicoesPossiveis.Add(new Vector2(1f,2f));
        novaRegra.posicoesPossiveis.Add(new Vector2(-1f,-2f));
        novaRegra.posicoesPossiveis.Add(new Vector2(1f,-2f));
        novaRegra.posicoesPossiveis.Add(new Vector2(-2f,1f));
        novaRegra.posicoesPossiveis.Add(new Vector2(2f,1f));
        novaRegra.posicoesPossiveis.Add(new Vector2(-2f,-1f));
        novaRegra.posicoesPossiveis.Add(new Vector2(2f,-1f));
        for(int x2 = 0; x2 < novaRegra.posicoesPossiveis.Count; x2++)
        {
            int x = (int)pecaAtual.transform.position.x + (int)novaRegra.posicoesPossiveis[x2].x;
            int y = (int)pecaAtual.transform.position.z + (int)novaRegra.posicoesPossiveis[x2].y;
            if(x < largura && y < altura && x >= 0 && y >= 0)
            {
                if(tabuleiro[x,y].pecaTipo == PecasTipo.vazio)
                {
                    tabuleiro[x,y].podeReceberAcao = true;
                }
                else if(tabuleiro[x,y].cor != tabuleiro[(int)pecaAtual.transform.position.x,(int)pecaAtual.transform.position.z].cor)
                {
                    tabuleiro[x,y].podeReceberAcao = true;
                }
            }
        }
    }

    /// <summary>
    /// The king steps one square in any of eight directions. Castling is then added when the king
    /// is on its home square, the squares between it and the corner are empty, and the corner holds
    /// the rook that started there.
    /// </summary>
    void RegrasRei(GameObject pecaAtual)
    {
        // One-step offsets around the king. Each target is checked like a knight's: it must be on
        // the board and either empty or of the other color.
        RegrasPossiveis novaRegra = new RegrasPossiveis();
        novaRegra.pecaTipo = PecasTipo.rei;
        novaRegra.posicoesPossiveis = new List<Vector2>();
        novaRegra.posicoesPossiveis.Add(new Vector2(0,1f));     // CIMA
        novaRegra.posicoesPossiveis.Add(new Vector2(1f,1f));    // CIMA - DIREITA
        novaRegra.posicoesPossiveis.Add(new Vector2(1,0));      // DIREITA
        novaRegra.posicoesPossiveis.Add(new Vector2(1,-1));     // BAIXO DIREITA
        novaRegra.posicoesPossiveis.Add(new Vector2(0,-1));     // BAIXO
        novaRegra.posicoesPossiveis.Add(new Vector2(-1,-1));    // BAIXO ESQUERDA
        novaRegra.posicoesPossiveis.Add(new Vector2(-1,0));     // ESQUERDA
        novaRegra.posicoesPossiveis.Add(new Vector2(-1,1));     // CIMA ESQUERDA
        for(int x2 = 0; x2 < novaRegra.posicoesPossiveis.Count; x2++)
        {
            int x = (int)pecaAtual.transform.position.x + (int)novaRegra.posicoesPossiveis[x2].x;
            int y = (int)pecaAtual.transform.position.z + (int)novaRegra.posicoesPossiveis[x2].y;
            if(x < largura && y < altura && x >= 0 && y >= 0)
            {
                if(tabuleiro[x,y].pecaTipo == PecasTipo.vazio)
                {
                    tabuleiro[x,y].podeReceberAcao = true;
                }
                else if(tabuleiro[x,y].cor != tabuleiro[(int)pecaAtual.transform.position.x,(int)pecaAtual.transform.position.z].cor)
                {
                    tabuleiro[x,y].podeReceberAcao = true;
                }
            }
        }
        // Kingside castling for white. The king must be on (4,0), with (5,0) and (6,0) empty and
        // an untouched rook on (7,0). The king's target (6,0) gets roquePequeno, so
        // MovimentacaoPeca also moves the rook to (5,0).
        if(corJogador == PecasTipoCor.brancas && !reiBrancoJaMoveu)
        {
            if((int)pecaAtual.transform.position.x == 4)
            {
                if((int)pecaAtual.transform.position.z == 0)
                {
                    if(tabuleiro[5,0].pecaTipo == PecasTipo.vazio)
                    {
                        if(tabuleiro[6,0].pecaTipo == PecasTipo.vazio)
                        {
                            // The corner must still hold the rook that started there.
                            if(tabuleiro[7,0].pecaTipo == PecasTipo.torre && !TorreJaMoveu(7,0))
                            {
                                tabuleiro[6,0].podeReceberAcao = true;
                                tabuleiro[6,0].roquePequeno = true;
                            }
                        }
                    }
                }
            }
        }
        // The same kingside test for black on row 7, marking (6,7).
        if(corJogador == PecasTipoCor.pretas && !reiPretoJaMoveu)
        {
            if((int)pecaAtual.transform.position.x == 4)
            {
                if((int)pecaAtual.transform.position.z == 7)
                {
                    if(tabuleiro[5,7].pecaTipo == PecasTipo.vazio)
                    {
                        if(tabuleiro[6,7].pecaTipo == PecasTipo.vazio)
                        {
                            if(tabuleiro[7,7].pecaTipo == PecasTipo.torre && !TorreJaMoveu(7,7))
                            {
                                tabuleiro[6,7].podeReceberAcao = true;
                                tabuleiro[6,7].roquePequeno = true;
                            }
                        }
                    }
                }
            }
        }

        // Queenside castling for white needs (1,0), (2,0) and (3,0) empty and an untouched rook on
        // (0,0). The king's target (2,0) gets roqueGrande, which later brings the rook to (3,0).
        if(corJogador == PecasTipoCor.brancas && !reiBrancoJaMoveu)
        {
            if((int)pecaAtual.transform.position.x == 4)
            {
                if((int)pecaAtual.transform.position.z == 0)
                {
                    if(tabuleiro[3,0].pecaTipo == PecasTipo.vazio)
                    {
                        if(tabuleiro[2,0].pecaTipo == PecasTipo.vazio)
                        {
                            if(tabuleiro[1,0].pecaTipo == PecasTipo.vazio)
                            {
                                if(tabuleiro[0,0].pecaTipo == PecasTipo.torre && !TorreJaMoveu(0,0))
                                {
                                    tabuleiro[2,0].podeReceberAcao = true;
                                    tabuleiro[2,0].roqueGrande = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        // The black queenside test on row 7, marking (2,7).
        if(corJogador == PecasTipoCor.pretas && !reiPretoJaMoveu)
        {
            if((int)pecaAtual.transform.position.x == 4)
            {
                if((int)pecaAtual.transform.position.z == 7)
                {
                    if(tabuleiro[3,7].pecaTipo == PecasTipo.vazio)
                    {
                        if(tabuleiro[2,7].pecaTipo == PecasTipo.vazio)
                        {
                            if(tabuleiro[1,7].pecaTipo == PecasTipo.vazio)
                            {
                                if(tabuleiro[0,7].pecaTipo == PecasTipo.torre && !TorreJaMoveu(0,7))
                                {
                                    tabuleiro[2,7].podeReceberAcao = true;
                                    tabuleiro[2,7].roqueGrande = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True once a move has left or landed on the corner square, so the rook there, if any, is
    /// not one that may castle. Undoing those moves gives the right back.
    /// </summary>
    bool TorreJaMoveu(int x, int y)
    {
        // Equals compares the vectors component by component with no tolerance, so the stored
        // coordinates must be exactly the whole corner values. Example: white moves the rook from
        // (7,0) to (7,3) and back. The history still holds origin (7,0), so kingside castling
        // stays barred until both moves are undone.
        return movimentosFeitos.Exists(m => m.origem.Equals(new Vector2(x,y)) || m.destino.Equals(new Vector2(x,y)));
    }

    /// <summary>
    /// Builds four offset sets, forward steps and diagonal captures for each color, and applies
    /// only the two whose color matches corJogador. White pawns advance toward higher y and black
    /// pawns toward lower y. It then adds an en passant target when the previous move allows one.
    /// </summary>
    void RegrasPeao(GameObject pecaAtual)
    {
        RegrasPossiveis novaRegraUm = new RegrasPossiveis();
        novaRegraUm.pecaTipo = PecasTipo.peao;
        novaRegraUm.ataque = false;
        novaRegraUm.cor = PecasTipoCor.brancas;
        novaRegraUm.posicoesPossiveis = new List<Vector2>();
        novaRegraUm.posicoesPossiveis.Add(new Vector2(0,1f));   // CIMA UM
        novaRegraUm.posicoesPossiveis.Add(new Vector2(0,2f));   // CIMA DOIS

        RegrasPossiveis novaRegraDois = new RegrasPossiveis();
        novaRegraDois.pecaTipo = PecasTipo.peao;
        novaRegraDois.ataque = true;
        novaRegraDois.cor = PecasTipoCor.brancas;
        novaRegraDois.posicoesPossiveis = new List<Vector2>();
        novaRegraDois.posicoesPossiveis.Add(new Vector2(1,1));  // CIMA DIREITA
        novaRegraDois.posicoesPossiveis.Add(new Vector2(-1,1)); // CIMA ESQUERDA

        RegrasPossiveis novaRegraTres = new RegrasPossiveis();
        novaRegraTres.pecaTipo = PecasTipo.peao;
        novaRegraTres.ataque = false;
        novaRegraTres.cor = PecasTipoCor.pretas;
        novaRegraTres.posicoesPossiveis = new List<Vector2>();
        novaRegraTres.posicoesPossiveis.Add(new Vector2(0,-1f));    // CIMA UM
        novaRegraTres.posicoesPossiveis.Add(new Vector2(0,-2f));    // CIMA DOIS

        RegrasPossiveis novaRegraQuatro = new RegrasPossiveis();
        novaRegraQuatro.pecaTipo = PecasTipo.peao;
        novaRegraQuatro.ataque = true;
        novaRegraQuatro.cor = PecasTipoCor.pretas;
        novaRegraQuatro.posicoesPossiveis = new List<Vector2>();
        novaRegraQuatro.posicoesPossiveis.Add(new Vector2(1,-1));  // CIMA DIREITA
        novaRegraQuatro.posicoesPossiveis.Add(new Vector2(-1,-1)); // CIMA ESQUERDA

        // Index 0 is the single step. Index 1, the double step, is allowed only from the starting
        // row (1 for white) and only when the square passed over and the landing square are
        // empty. Forward steps never capture.
        if(novaRegraUm.cor == corJogador)
        {
            for(int x2 = 0; x2 < novaRegraUm.posicoesPossiveis.Count; x2++)
            {
                int x = (int)pecaAtual.transform.position.x + (int)novaRegraUm.posicoesPossiveis[x2].x;
                int y = (int)pecaAtual.transform.position.z + (int)novaRegraUm.posicoesPossiveis[x2].y;
                if(x < largura && y < altura && x >= 0 && y >= 0)
                {
                    if(tabuleiro[x,y].pecaTipo == PecasTipo.vazio)
                    {
                        if(x2 == 0)
                        {
                            tabuleiro[x,y].podeReceberAcao = true;
                        }
                        else
                        {
                            if((int)pecaAtual.transform.position.z == 1 && tabuleiro[x,y - 1].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[x,y].podeReceberAcao = true;
                            }
                        }
                    }
                }
            }
        }
        // Diagonal captures for white. An empty diagonal square is never marked, because ataque is
        // true. An occupied one is marked when it holds the other color.
        if(novaRegraDois.cor == corJogador)
        {
            for(int x2 = 0; x2 < novaRegraDois.posicoesPossiveis.Count; x2++)
            {
                int x = (int)pecaAtual.transform.position.x + (int)novaRegraDois.posicoesPossiveis[x2].x;
                int y = (int)pecaAtual.transform.position.z + (int)novaRegraDois.posicoesPossiveis[x2].y;
                if(x < largura && y < altura && x >= 0 && y >= 0)
                {
                    if(tabuleiro[x,y].pecaTipo == PecasTipo.vazio)
                    {
                        if(!novaRegraDois.ataque)
                        {
                            tabuleiro[x,y].podeReceberAcao = true;
                        }
                    }
                    else
                    {
                        if(tabuleiro[x,y].cor != tabuleiro[(int)pecaAtual.transform.position.x,(int)pecaAtual.transform.position.z].cor)
                        {
                            if(novaRegraDois.ataque)
                            {
                                tabuleiro[x,y].podeReceberAcao = true;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Black's forward steps mirror white's. The double step needs the pawn on row 6, and the
        // square at y + 1 from the landing square, the one passed over, must be empty. Example: a
        // black pawn at (3,6) may reach (3,5), and also (3,4) if (3,5) is empty.
        if(novaRegraTres.cor == corJogador)
        {
            for(int x2 = 0; x2 < novaRegraTres.posicoesPossiveis.Count; x2++)
            {
                int x = (int)pecaAtual.transform.position.x + (int)novaRegraTres.posicoesPossiveis[x2].x;
                int y = (int)pecaAtual.transform.position.z + (int)novaRegraTres.posicoesPossiveis[x2].y;
                if(x < largura && y < altura && x >= 0 && y >= 0)
                {
                    if(tabuleiro[x,y].pecaTipo == PecasTipo.vazio)
                    {
                        if(x2 == 0)
                        {
                            tabuleiro[x,y].podeReceberAcao = true;
                        }
                        else
                        {
                            if((int)pecaAtual.transform.position.z == 6 && tabuleiro[x,y + 1].pecaTipo == PecasTipo.vazio)
                            {
                                tabuleiro[x,y].podeReceberAcao = true;
                            }
                        }
                    }
                }
            }
        }
        // Diagonal captures for black, one row lower, under the same rule as white's.
        if(novaRegraQuatro.cor == corJogador)
        {
            for(int x2 = 0; x2 < novaRegraQuatro.posicoesPossiveis.Count; x2++)
            {
                int x = (int)pecaAtual.transform.position.x + (int)novaRegraQuatro.posicoesPossiveis[x2].x;
                int y = (int)pecaAtual.transform.position.z + (int)novaRegraQuatro.posicoesPossiveis[x2].y;
                if(x < largura && y < altura && x >= 0 && y >= 0)
                {
                    if(tabuleiro[x,y].pecaTipo == PecasTipo.vazio)
                    {
                        if(!novaRegraQuatro.ataque)
                        {
                            tabuleiro[x,y].podeReceberAcao = true;
                        }
                    }
                    else
                    {
                        if(tabuleiro[x,y].cor != tabuleiro[(int)pecaAtual.transform.position.x,(int)pecaAtual.transform.position.z].cor)
                        {
                            if(novaRegraQuatro.ataque)
                            {
                                tabuleiro[x,y].podeReceberAcao = true;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        // En passant for white. The selected pawn must stand on row 4, and the last move must have
        // been a black pawn's double step from row 6 to row 4 in a neighbouring column. The square
        // behind that pawn, on row 5, is marked and flagged enPassant. Example: with a white pawn
        // at (4,4) and black having played (3,6) to (3,4), (3,5) becomes a target.
        if(corJogador == PecasTipoCor.brancas)
        {
            if(pecaEscolhida.y == 4)
            {
                // A pawn of the side to move reaches this row only through recorded moves, so the
                // history has a last entry here. At column 0 the left test compares against -1,
                // which no stored coordinate equals, so the index never leaves the board.
                MovimentosRealizados ultimoMovimento = movimentosFeitos[movimentosFeitos.Count - 1];
                if(ultimoMovimento.qualCor == PecasTipoCor.pretas && ultimoMovimento.qualTipo == PecasTipo.peao && ultimoMovimento.origem.y == 6f && ultimoMovimento.destino.y == 4f)
                {
                    if(ultimoMovimento.origem.x == pecaEscolhida.x - 1f && ultimoMovimento.destino.x == pecaEscolhida.x - 1f)
                    {
                        tabuleiro[(int)pecaEscolhida.x - 1,5].podeReceberAcao = true;
                        tabuleiro[(int)pecaEscolhida.x - 1,5].enPassant = true;
                    }
                    else if(ultimoMovimento.origem.x == pecaEscolhida.x + 1f && ultimoMovimento.destino.x == pecaEscolhida.x + 1f)
                    {
                        tabuleiro[(int)pecaEscolhida.x + 1,5].podeReceberAcao = true;
                        tabuleiro[(int)pecaEscolhida.x + 1,5].enPassant = true;
                    }
                }
            }
        }
        else
        {
            // The black case mirrors it: a black pawn on row 3, a last move that was a white
            // pawn's double step from row 1 to row 3 beside it, and the target on row 2.
            if(pecaEscolhida.y == 3)
            {
                MovimentosRealizados ultimoMovimento = movimentosFeitos[movimentosFeitos.Count - 1];
                if(ultimoMovimento.qualCor == PecasTipoCor.brancas && ultimoMovimento.qualTipo == PecasTipo.peao && ultimoMovimento.origem.y == 1f && ultimoMovimento.destino.y == 3f)
                {
                    if(ultimoMovimento.origem.x == pecaEscolhida.x - 1f && ultimoMovimento.destino.x == pecaEscolhida.x - 1f)
                    {
                        tabuleiro[(int)pecaEscolhida.x - 1,2].podeReceberAcao = true;
                        tabuleiro[(int)pecaEscolhida.x - 1,2].enPassant = true;
                    }
                    else if(ultimoMovimento.origem.x == pecaEscolhida.x + 1f && ultimoMovimento.destino.x == pecaEscolhida.x + 1f)
                    {
                        tabuleiro[(int)pecaEscolhida.x + 1,2].podeReceberAcao = true;
                        tabuleiro[(int)pecaEscolhida.x + 1,2].enPassant = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a press the same way as piece selection. A press that hits no collider cancels the
    /// selection, and any hit goes to VerificandoCliqueUsuario.
    /// </summary>
    void JogadorUmEscolheDestino()
    {
        Vector3 posicaoPonteiroUsuario = Vector3.zero;
        bool clicou = false;
        // mobile
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                posicaoPonteiroUsuario = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
                clicou = true;
            }
        }
        // pc
        else if(Input.GetButtonDown("Fire1"))
        {
            posicaoPonteiroUsuario = Input.mousePosition;
            clicou = true;
        }
        if(!clicou)
        {
            return;
        }
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay (posicaoPonteiroUsuario);
        if(Physics.Raycast(ray, out hit))
        {
            VerificandoCliqueUsuario(hit);
        }
        else
        {
            CancelouCliquePeca();
        }
    }

    /// <summary>
    /// Clears all marks and returns to choosing a piece. A click on another piece of the same color
    /// during state 200 therefore cancels, and that piece must be clicked again to be selected.
    /// </summary>
    void CancelouCliquePeca()
    {
        RestartandoTabuleiro();
        maquinaDeEstados = 100;
    }

    void VerificandoCliqueUsuario(RaycastHit hit)
    {
        // The flags passed into the move come from the clicked square, which RestartandoTabuleiro
        // guarantees were set by the rule pass for this selection. A click on any unmarked square,
        // including the selected piece itself, cancels.
        if(tabuleiro[(int)hit.collider.gameObject.transform.position.x,(int)hit.collider.gameObject.transform.position.z].podeReceberAcao)
        {
            MovimentacaoPeca(pecaEscolhida, new Vector2(hit.collider.gameObject.transform.position.x,hit.collider.gameObject.transform.position.z), tabuleiro[(int)hit.collider.gameObject.transform.position.x,(int)hit.collider.gameObject.transform.position.z].enPassant, false, tabuleiro[(int)hit.collider.gameObject.transform.position.x,(int)hit.collider.gameObject.transform.position.z].roqueGrande, tabuleiro[(int)hit.collider.gameObject.transform.position.x,(int)hit.collider.gameObject.transform.position.z].roquePequeno);
        }
        else
        {
            CancelouCliquePeca();
        }
    }

    /// <summary>
    /// Applies or reverses one move. With voltandoTempo false it records the move, animates the
    /// piece, updates the board for a capture, en passant or castling, and hands the turn over.
    /// With voltandoTempo true it receives the last move's destination as pecaSelecionada and its
    /// origin as destino. It then moves the piece back, restores what that move removed or shifted,
    /// drops the history entry and hands the turn back. Both paths end by clearing marks, returning
    /// to state 100 and recomputing the king flags.
    /// </summary>
    void MovimentacaoPeca(Vector2 pecaSelecionada, Vector2 destino, bool enPassant, bool voltandoTempo, bool roqueGrande, bool roquePequeno)
    {
        // Input stays off until the moving piece's tween calls UsuarioPodeFazerAlgo, so no second
        // move or undo can start during the animation.
        podeRealizarAcao = false;
        // Taken before the origin entry is cleared below.
        pecaEscolhidaObj = tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].peca;
        if(!voltandoTempo)
        {
            // Recorded before the board changes, so the entry keeps the moving piece's type and
            // color and the type on the destination, which is vazio when nothing is captured. The
            // undo branch reads these back to rebuild the position.
            movimentosFeitos.Add(new MovimentosRealizados(pecaSelecionada, destino, tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].pecaTipo, tabuleiro[(int)destino.x, (int)destino.y].pecaTipo, tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].cor, enPassant, roqueGrande, roquePequeno));
        }
        // A three-point arc from origin to destination that rises to height 2 over the midpoint.
        // Example: a move from (1,0) to (2,2) peaks at (1.5, 2, 1).
        Vector3[] caminho = new Vector3[3];
        caminho[0] = new Vector3(pecaSelecionada.x, 0, pecaSelecionada.y);
        caminho[1] = new Vector3((pecaSelecionada.x + destino.x) / 2,2,(pecaSelecionada.y + destino.y) / 2);
        caminho[2] = new Vector3(destino.x, 0, destino.y);
        // When the linecast at height 0 between the two square centres hits no collider, the piece
        // follows the arc at speed 4. Otherwise it slides in x and z at speed 2. Either tween
        // calls UsuarioPodeFazerAlgo on this object when it ends.
        if(!Physics.Linecast(new Vector3(pecaSelecionada.x, 0, pecaSelecionada.y), new Vector3(destino.x, 0, destino.y)))
        {
            iTween.MoveTo(tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].peca, iTween.Hash("path",caminho, "speed", 4f, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "UsuarioPodeFazerAlgo"));
        }
        else
        {
            iTween.MoveTo(tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].peca, iTween.Hash("x", destino.x, "z", destino.y, "speed", 2f, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "UsuarioPodeFazerAlgo"));
        }
        // An occupied destination means a capture. On undo the destination is the square the
        // undone move just emptied, so this branch runs only for forward moves.
        if(tabuleiro[(int)destino.x, (int)destino.y].pecaTipo != PecasTipo.vazio)
        {
            if(partDestruicao != null)
            {
                Instantiate(partDestruicao, new Vector3(destino.x, 0, destino.y), partDestruicao.transform.rotation);
            }
            // Capturing a king ends the game. The winner is corJogador, which still names the
            // mover because the turn is switched only at the end of this method.
            if(tabuleiro[(int)destino.x, (int)destino.y].pecaTipo == PecasTipo.rei)
            {
                terminouJogo = true;
                if(corJogador == PecasTipoCor.brancas)
                {
                    brancasGanhou = true;
                    winWhite.SetActive(true);
                    Debug.Log("Brancas ganharam.");
                }
                else
                {
                    brancasGanhou = false;
                    winBlack.SetActive(true);
                    Debug.Log("Pretas ganharam.");
                }
            }
            Destroy(tabuleiro[(int)destino.x, (int)destino.y].peca.gameObject);
            tabuleiro[(int)destino.x, (int)destino.y].peca = pecaEscolhidaObj;
            // pecaEscolhida equals pecaSelecionada in this branch, because it runs only for
            // forward moves that follow a selection.
            tabuleiro[(int)destino.x, (int)destino.y].pecaTipo = tabuleiro[(int)pecaEscolhida.x, (int)pecaEscolhida.y].pecaTipo;
            tabuleiro[(int)destino.x, (int)destino.y].cor = tabuleiro[(int)pecaEscolhida.x, (int)pecaEscolhida.y].cor;
            
            // The origin is emptied with color inexistente, the value the selection check rejects.
            tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].peca = null;
            tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].pecaTipo = PecasTipo.vazio;
            tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].cor = PecasTipoCor.inexistente;
        }
        else
        {
            // The array is updated at once while the tween is still running, so the rules and the
            // history see the new position before the piece arrives; input stays off until it
            // does.
            tabuleiro[(int)destino.x, (int)destino.y].peca = pecaEscolhidaObj;
            // On undo, pecaEscolhida may name another square, so the type and color written here
            // are overwritten by the origin restore at the end of the undo branch, which uses the
            // history entry.
            tabuleiro[(int)destino.x, (int)destino.y].pecaTipo = tabuleiro[(int)pecaEscolhida.x, (int)pecaEscolhida.y].pecaTipo;
            tabuleiro[(int)destino.x, (int)destino.y].cor = tabuleiro[(int)pecaEscolhida.x, (int)pecaEscolhida.y].cor;

            tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].peca = null;
            tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].pecaTipo = PecasTipo.vazio;
            tabuleiro[(int)pecaSelecionada.x, (int)pecaSelecionada.y].cor = PecasTipoCor.inexistente;

            // En passant removes the pawn that made the double step, one row behind the
            // destination from the mover's side: y - 1 for white, y + 1 for black. Example: white
            // lands on (3,5) and the black pawn on (3,4) is destroyed. On undo this part is
            // skipped, and the undo branch rebuilds that pawn instead.
            if(enPassant)
            {
                if(!voltandoTempo)
                {
                    if(corJogador == PecasTipoCor.brancas)
                    {
                        if(partDestruicao != null)
                        {
                            Instantiate(partDestruicao, new Vector3(destino.x, 0, destino.y - 1f), partDestruicao.transform.rotation);
                        }
                        Destroy(tabuleiro[(int)destino.x, (int)destino.y - 1].peca.gameObject);
                        tabuleiro[(int)destino.x, (int)destino.y - 1].peca = null;
                        tabuleiro[(int)destino.x, (int)destino.y - 1].pecaTipo = PecasTipo.vazio;
                        tabuleiro[(int)destino.x, (int)destino.y - 1].cor = PecasTipoCor.inexistente;
                    }
                    else
                    {
                        if(partDestruicao != null)
                        {
                            Instantiate(partDestruicao, new Vector3(destino.x, 0, destino.y + 1f), partDestruicao.transform.rotation);
                        }
                        Destroy(tabuleiro[(int)destino.x, (int)destino.y + 1].peca.gameObject);
                        tabuleiro[(int)destino.x, (int)destino.y + 1].peca = null;
                        tabuleiro[(int)destino.x, (int)destino.y + 1].pecaTipo = PecasTipo.vazio;
                        tabuleiro[(int)destino.x, (int)destino.y + 1].cor = PecasTipoCor.inexistente;
                    }
                }
            }
            // Castling also moves the rook, both on screen and in the array: kingside from column
            // 7 to 5, queenside from column 0 to 3, on the mover's home row. The rook's tween has
            // no completion callback, so input waits on the king's tween alone.
            if(roquePequeno || roqueGrande)
            {
                if(!voltandoTempo)
                {
                    if(roquePequeno)
                    {
                        Vector3[] caminho2 = new Vector3[3];
                        
                        if(corJogador == PecasTipoCor.brancas)
                        {
                            caminho2[0] = new Vector3(7, 0, 0);
                            caminho2[1] = new Vector3(6,2,0);
                            caminho2[2] = new Vector3(5, 0, 0);
                            iTween.MoveTo(tabuleiro[7,0].peca, iTween.Hash("path",caminho2, "speed", 4f, "easetype", iTween.EaseType.linear));
                            tabuleiro[5,0].peca = tabuleiro[7,0].peca;
                            tabuleiro[5,0].pecaTipo = PecasTipo.torre;
                            tabuleiro[5,0].cor = PecasTipoCor.brancas;
                            tabuleiro[7,0].peca = null;
                            tabuleiro[7,0].pecaTipo = PecasTipo.vazio;
                            tabuleiro[7,0].cor = PecasTipoCor.inexistente;
                        }
                        else
                        {
                            caminho2[0] = new Vector3(7, 0, 7);
                            caminho2[1] = new Vector3(6,2,7);
                            caminho2[2] = new Vector3(5, 0, 7);
                            iTween.MoveTo(tabuleiro[7,7].peca, iTween.Hash("path",caminho2, "speed", 4f, "easetype", iTween.EaseType.linear));
                            tabuleiro[5,7].peca = tabuleiro[7,7].peca;
                            tabuleiro[5,7].pecaTipo = PecasTipo.torre;
                            tabuleiro[5,7].cor = PecasTipoCor.pretas;
                            tabuleiro[7,7].peca = null;
                            tabuleiro[7,7].pecaTipo = PecasTipo.vazio;
                            tabuleiro[7,7].cor = PecasTipoCor.inexistente;
                        }
                    }
                    else
                    {
                        Vector3[] caminho2 = new Vector3[3];
                        
                        if(corJogador == PecasTipoCor.brancas)
                        {
                            caminho2[0] = new Vector3(0, 0, 0);
                            caminho2[1] = new Vector3(1.5f,2,0);
                            caminho2[2] = new Vector3(3, 0, 0);
                            iTween.MoveTo(tabuleiro[0,0].peca, iTween.Hash("path",caminho2, "speed", 4f, "easetype", iTween.EaseType.linear));
                            tabuleiro[3,0].peca = tabuleiro[0,0].peca;
                            tabuleiro[3,0].pecaTipo = PecasTipo.torre;
                            tabuleiro[3,0].cor = PecasTipoCor.brancas;
                            tabuleiro[0,0].peca = null;
                            tabuleiro[0,0].pecaTipo = PecasTipo.vazio;
                            tabuleiro[0,0].cor = PecasTipoCor.inexistente;
                        }
                        else
                        {
                            caminho2[0] = new Vector3(0, 0, 7);
                            caminho2[1] = new Vector3(1.5f,2,7);
                            caminho2[2] = new Vector3(3, 0, 7);
                            iTween.MoveTo(tabuleiro[0,7].peca, iTween.Hash("path",caminho2, "speed", 4f, "easetype", iTween.EaseType.linear));
                            tabuleiro[3,7].peca = tabuleiro[0,7].peca;
                            tabuleiro[3,7].pecaTipo = PecasTipo.torre;
                            tabuleiro[3,7].cor = PecasTipoCor.pretas;
                            tabuleiro[0,7].peca = null;
                            tabuleiro[0,7].pecaTipo = PecasTipo.vazio;
                            tabuleiro[0,7].cor = PecasTipoCor.inexistente;
                        }
                    }
                }
            }
        }
        // Restores the position for undo. At most one of the four cases applies, because en
        // passant and castling moves land on empty squares and so record no captured type.
        if(voltandoTempo)
        {
            // verificando se destino era diferente de vázio para trazer essa peça que estava no lugar de destino
            MovimentosRealizados movimentoAtualDesfazer = movimentosFeitos[movimentosFeitos.Count - 1];
            // Rebuilds a captured piece from the prefab matching the recorded type, in the color
            // opposite the recorded mover. For example, a black mover captured a white piece, so a
            // white piece is rebuilt.
            if(movimentoAtualDesfazer.qualTipoDestino != PecasTipo.vazio)
            {
                for(int i = 0; i < pecasPossiveis.Length; i++)
                {
                    if(pecasPossiveis[i].tipo == movimentoAtualDesfazer.qualTipoDestino)
                    {
                        if(movimentoAtualDesfazer.qualCor == PecasTipoCor.pretas)
                        {
                            // The rebuilt piece is a new instance placed directly, without
                            // animation, and unlike setup it is not parented under the grouping
                            // objects.
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y].peca = Instantiate(pecasPossiveis[i].prefabBrancas, new Vector3(movimentoAtualDesfazer.destino.x,0,movimentoAtualDesfazer.destino.y), pecasPossiveis[i].prefabBrancas.transform.rotation) as GameObject;
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y].pecaTipo = movimentoAtualDesfazer.qualTipoDestino;
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y].cor = PecasTipoCor.brancas;
                        }
                        else
                        {
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y].peca = Instantiate(pecasPossiveis[i].prefabPretas, new Vector3(movimentoAtualDesfazer.destino.x,0,movimentoAtualDesfazer.destino.y), pecasPossiveis[i].prefabPretas.transform.rotation) as GameObject;
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y].pecaTipo = movimentoAtualDesfazer.qualTipoDestino;
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y].cor = PecasTipoCor.pretas;
                        }
                    }
                }
            }
            // trazendo para o en passant
            else if(movimentoAtualDesfazer.enPassant)
            {
                for(int i = 0; i < pecasPossiveis.Length; i++)
                {
                    if(pecasPossiveis[i].tipo == PecasTipo.peao)
                    {
                        if(movimentoAtualDesfazer.qualCor == PecasTipoCor.pretas)
                        {
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y + 1].peca = Instantiate(pecasPossiveis[i].prefabBrancas, new Vector3(movimentoAtualDesfazer.destino.x,0,movimentoAtualDesfazer.destino.y + 1), pecasPossiveis[i].prefabBrancas.transform.rotation) as GameObject;
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y + 1].pecaTipo = PecasTipo.peao;
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y + 1].cor = PecasTipoCor.brancas;
                        }
                        else
                        {
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y - 1].peca = Instantiate(pecasPossiveis[i].prefabPretas, new Vector3(movimentoAtualDesfazer.destino.x,0,movimentoAtualDesfazer.destino.y - 1), pecasPossiveis[i].prefabPretas.transform.rotation) as GameObject;
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y - 1].pecaTipo = PecasTipo.peao;
                            tabuleiro[(int)movimentoAtualDesfazer.destino.x,(int)movimentoAtualDesfazer.destino.y - 1].cor = PecasTipoCor.pretas;
                        }
                    }
                }
            }
            else if(movimentoAtualDesfazer.roquePequeno)
            {
                Vector3[] caminho2 = new Vector3[3];
                
                if(movimentoAtualDesfazer.qualCor == PecasTipoCor.brancas)
                {
                    caminho2[0] = new Vector3(5, 0, 0);
                    caminho2[1] = new Vector3(6,2,0);
                    caminho2[2] = new Vector3(7, 0, 0);
                    iTween.MoveTo(tabuleiro[5,0].peca, iTween.Hash("path",caminho2, "speed", 4f, "easetype", iTween.EaseType.linear));
                    tabuleiro[7,0].peca = tabuleiro[5,0].peca;
                    tabuleiro[7,0].pecaTipo = PecasTipo.torre;
                    tabuleiro[7,0].cor = PecasTipoCor.brancas;
                    tabuleiro[5,0].peca = null;
                    tabuleiro[5,0].pecaTipo = PecasTipo.vazio;
                    tabuleiro[5,0].cor = PecasTipoCor.inexistente;
                }
                else
                {
                    caminho2[0] = new Vector3(5, 0, 7);
                    caminho2[1] = new Vector3(6,2,7);
                    caminho2[2] = new Vector3(7, 0, 7);
                    iTween.MoveTo(tabuleiro[5,7].peca, iTween.Hash("path",caminho2, "speed", 4f, "easetype", iTween.EaseType.linear));
                    tabuleiro[7,7].peca = tabuleiro[5,7].peca;
                    tabuleiro[7,7].pecaTipo = PecasTipo.torre;
                    tabuleiro[7,7].cor = PecasTipoCor.pretas;
                    tabuleiro[5,7].peca = null;
                    tabuleiro[5,7].pecaTipo = PecasTipo.vazio;
                    tabuleiro[5,7].cor = PecasTipoCor.inexistente;
                }
            }
            else if(movimentoAtualDesfazer.roqueGrande)
            {
                Vector3[] caminho2 = new Vector3[3];
                
                if(movimentoAtualDesfazer.qualCor == PecasTipoCor.brancas)
                {
                    caminho2[0] = new Vector3(3, 0, 0);
                    caminho2[1] = new Vector3(1.5f,2,0);
                    caminho2[2] = new Vector3(0, 0, 0);
                    iTween.MoveTo(tabuleiro[3,0].peca, iTween.Hash("path",caminho2, "speed", 4f, "easetype", iTween.EaseType.linear));
                    tabuleiro[0,0].peca = tabuleiro[3,0].peca;
                    tabuleiro[0,0].pecaTipo = PecasTipo.torre;
                    tabuleiro[0,0].cor = PecasTipoCor.brancas;
                    tabuleiro[3,0].peca = null;
                    tabuleiro[3,0].pecaTipo = PecasTipo.vazio;
                    tabuleiro[3,0].cor = PecasTipoCor.inexistente;
                }
                else
                {
                    caminho2[0] = new Vector3(3, 0, 7);
                    caminho2[1] = new Vector3(1.5f,2,7);
                    caminho2[2] = new Vector3(0, 0, 7);
                    iTween.MoveTo(tabuleiro[3,7].peca, iTween.Hash("path",caminho2, "speed", 4f, "easetype", iTween.EaseType.linear));
                    tabuleiro[0,7].peca = tabuleiro[3,7].peca;
                    tabuleiro[0,7].pecaTipo = PecasTipo.torre;
                    tabuleiro[0,7].cor = PecasTipoCor.pretas;
                    tabuleiro[3,7].peca = null;
                    tabuleiro[3,7].pecaTipo = PecasTipo.vazio;
                    tabuleiro[3,7].cor = PecasTipoCor.inexistente;
                }
            }
            // trazendo para a origem
            tabuleiro[(int)movimentoAtualDesfazer.origem.x,(int)movimentoAtualDesfazer.origem.y].peca = pecaEscolhidaObj;
            tabuleiro[(int)movimentoAtualDesfazer.origem.x,(int)movimentoAtualDesfazer.origem.y].pecaTipo = movimentoAtualDesfazer.qualTipo;
            tabuleiro[(int)movimentoAtualDesfazer.origem.x,(int)movimentoAtualDesfazer.origem.y].cor = movimentoAtualDesfazer.qualCor;
            movimentosFeitos.RemoveAt(movimentosFeitos.Count - 1);
        }
        // Hands the turn to the other color and picks the camera yaw for it: 180 degrees when
        // black is to move, 0 when white is. An undo flips the turn back in the same way.
        float valor = 180;
        if(corJogador == PecasTipoCor.pretas)
        {
            corJogador = PecasTipoCor.brancas;
            valor = 0;
        }
        else
        {
            corJogador = PecasTipoCor.pretas;
        }

        // The overlay darkens first. When that fade completes, VoltandoTela turns the camera by
        // valor and clears the overlay, so the rotation happens while the screen is dark.
        iTween.FadeTo(fundoPreto.gameObject, iTween.Hash("a", 0.5f, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "VoltandoTela", "oncompleteparams", valor));
        
        // Clears this selection's marks so its flags cannot affect the next one.
        RestartandoTabuleiro();
        maquinaDeEstados = 100;
        // A king that has moved may no longer castle, and an undo of its only move lets it again.
        reiBrancoJaMoveu = movimentosFeitos.Exists(m => m.qualTipo == PecasTipo.rei && m.qualCor == PecasTipoCor.brancas);
        reiPretoJaMoveu = movimentosFeitos.Exists(m => m.qualTipo == PecasTipo.rei && m.qualCor == PecasTipoCor.pretas);
        DebugTabuleiro();
    }

    /// <summary>
    /// iTween calls this with the yaw chosen in MovimentacaoPeca. It sets the pivot's local
    /// rotation directly, then fades the overlay back to clear over half a second.
    /// </summary>
    void VoltandoTela(float valor)
    {
        cameraPivo.gameObject.transform.localEulerAngles = new Vector3(0, valor, 0);
        iTween.FadeTo(fundoPreto.gameObject, iTween.Hash("a", 0f, "time", 0.5f, "easetype", iTween.EaseType.linear));
    }

    /// <summary>
    /// Completion callback of the moving piece's tween, found by name. It reopens input, which also
    /// restarts the timer.
    /// </summary>
    void UsuarioPodeFazerAlgo()
    {
        podeRealizarAcao = true;
    }

    /// <summary>
    /// Logs the board as eight text rows, from row 7 down to row 0, so black's home row comes
    /// first. Each cell is the coordinates followed by a color letter, B for white or P for black,
    /// and a type letter. Empty squares have no color letter and show a dash. Example: the white
    /// king at the start prints 4,0: BR.
    /// </summary>
    void DebugTabuleiro()
    {
        if(!debugTabuleiro)
        {
            return;
        }
        string stringDebug = string.Empty;
        for(int y = 7; y > -1; y--)
        {
            for(int x = 0; x < largura; x++)
            {
                stringDebug += x + "," + y + ": ";
                switch(tabuleiro[x,y].cor)
                {
                    case PecasTipoCor.brancas:
                        stringDebug += "B";
                    break;
                    case PecasTipoCor.pretas:
                        stringDebug += "P";
                    break;
                }
                switch(tabuleiro[x,y].pecaTipo)
                {
                    case PecasTipo.bispo:
                        stringDebug += "B";
                    break;
                    case PecasTipo.cavalo:
                        stringDebug += "C";
                    break;
                    case PecasTipo.peao:
                        stringDebug += "P";
                    break;
                    case PecasTipo.rainha:
                        stringDebug += "r";
                    break;
                    case PecasTipo.rei:
                        stringDebug += "R";
                    break;
                    case PecasTipo.torre:
                        stringDebug += "T";
                    break;
                    case PecasTipo.vazio:
                        stringDebug += "-";
                    break;
                }
                stringDebug += "\t";  
            }
            stringDebug += "\n";
        }
        Debug.Log(stringDebug);
    }
}
