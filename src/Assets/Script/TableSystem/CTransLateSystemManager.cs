/*
 * Keeps one persistent manager that splits four translation tables into per-language row lists and
 * returns text by key or at random. Start filters each table twice, once by the code in laniso and
 * once by English, then stores the applied code in iso. Update compares iso with laniso every
 * frame and rebuilds the selected-language lists when they differ. getTransLation looks up a key,
 * and the other getters pick a random row; all of them fall back to the English list at the same
 * position when the chosen text is empty.
 */
using UnityEngine;
using System.Collections.Generic;


public class CTransLateSystemManager : MonoBehaviour {

    public TranslationTableFile TranslationFile;
    public TranslationTableFile LoadingFile;
    public TranslationTableFile Shop;
    public TranslationTableFile Hospital;

    /// <summary>
    /// Each table has a pair of lists: the plain one holds rows whose langaue equals laniso, and
    /// the en-named one holds rows whose langaue is "en" and serves as the fallback.
    /// </summary>
    private List<TranslationContent> rows = new List<TranslationContent>();
    private List<TranslationContent> enrows = new List<TranslationContent>();
    private List<TranslationContent> lodingrows = new List<TranslationContent>();
    private List<TranslationContent> lodingenrows = new List<TranslationContent>();

    private List<TranslationContent> srows = new List<TranslationContent>();
    private List<TranslationContent> senrows = new List<TranslationContent>();
    private List<TranslationContent> hrows = new List<TranslationContent>();
    private List<TranslationContent> henrows = new List<TranslationContent>();

    private static CTransLateSystemManager _instance;

    /// <summary>
    /// Starts as "en" so Start can fill the English lists, then holds the language code last
    /// applied, which Update checks against laniso.
    /// </summary>
    private string iso = "en";
    public string laniso = string.Empty;
    public string langauge = string.Empty;

    public long start;

    // Use this for initialization
    void Awake()
    {

        // When a later scene brings its own copy, more than one instance exists here, so that copy
        // skips AndroidManager setup and Start removes it.
        if(FindObjectsOfType<CTransLateSystemManager>().Length > 1)
        {
            return;
        }
        AndroidManager.Instance.Initialize();
        start = System.DateTime.Now.Ticks;
    }

    void Start () {

        // Start runs once per object, so the copy already alive never comes back here; only a
        // newly loaded duplicate finds more than one instance and destroys itself.
        DontDestroyOnLoad(gameObject);

        if(FindObjectsOfType<CTransLateSystemManager>().Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        // Keeps the rows whose langaue matches the singleton's laniso; the loops below repeat this
        // for the other three tables.
        for (int i = 0; i < TranslationFile.Table.Rows.Length; i++)
        {
            if (TranslationFile.Table.Rows[i].langaue.Equals(Instance.laniso))
            {
                rows.Add(TranslationFile.Table.Rows[i]);
            }
        }
        // Fills the fallback list while iso still holds "en", so it must run before iso is
        // overwritten at the end of Start.
        for (int i = 0; i < TranslationFile.Table.Rows.Length; i++)
        {
            if (TranslationFile.Table.Rows[i].langaue.Equals(iso))
            {
                enrows.Add(TranslationFile.Table.Rows[i]);
            }
        }

        for (int i = 0; i < LoadingFile.Table.Rows.Length; i++)
        {
            if (LoadingFile.Table.Rows[i].langaue.Equals(Instance.laniso))
            {
                lodingrows.Add(LoadingFile.Table.Rows[i]);
            }
        }
        for (int i = 0; i < LoadingFile.Table.Rows.Length; i++)
        {
            if (LoadingFile.Table.Rows[i].langaue.Equals(iso))
            {
                lodingenrows.Add(LoadingFile.Table.Rows[i]);
            }
        }

        for (int i = 0; i < Shop.Table.Rows.Length; i++)
        {
            if (Shop.Table.Rows[i].langaue.Equals(Instance.laniso))
            {
                srows.Add(Shop.Table.Rows[i]);
            }
        }
        for (int i = 0; i < Shop.Table.Rows.Length; i++)
        {
            if (Shop.Table.Rows[i].langaue.Equals(iso))
            {
                senrows.Add(Shop.Table.Rows[i]);
            }
        }
        for (int i = 0; i < Hospital.Table.Rows.Length; i++)
        {
            if (Hospital.Table.Rows[i].langaue.Equals(Instance.laniso))
            {
                hrows.Add(Hospital.Table.Rows[i]);
            }
        }
        for (int i = 0; i < Hospital.Table.Rows.Length; i++)
        {
            if (Hospital.Table.Rows[i].langaue.Equals(iso))
            {
                henrows.Add(Hospital.Table.Rows[i]);
            }
        }
        // Storing the applied code stops Update from rebuilding until laniso changes. The check
        // below treats a width/height ratio of 1.7 or less as not 16:9 and resets the height to
        // width × 0.5625 in a window. For example, 1280x800 gives 1.6, so the height becomes 720.
        iso = laniso;
        //만약 / 펌웨어에 설정된 비율이 16:9가 아니면

        if ((float)Screen.width / (float)Screen.height <= 1.7f)
        {
            //싹 돌리고
            Screen.SetResolution(Screen.width, (int)(Screen.width * 0.5625f), false);
            //강제로 16:9로 거둬들인다.
        }
    }
	
    void Update()
    {
        // A changed laniso rebuilds the four selected-language lists only; the English fallback
        // lists keep what Start put in them.
        if(!iso.Equals(Instance.laniso))
        {
            rows.Clear();
            lodingrows.Clear();
            srows.Clear();
            hrows.Clear();
            for (int i = 0; i < TranslationFile.Table.Rows.Length; i++)
            {
                if (TranslationFile.Table.Rows[i].langaue.Equals(Instance.laniso))
                {
                    rows.Add(TranslationFile.Table.Rows[i]);
                }
            }

            for (int i = 0; i < LoadingFile.Table.Rows.Length; i++)
            {
                if (LoadingFile.Table.Rows[i].langaue.Equals(Instance.laniso))
                {
                    lodingrows.Add(LoadingFile.Table.Rows[i]);
                }
            }

            for (int i = 0; i < Shop.Table.Rows.Length; i++)
            {
                if (Shop.Table.Rows[i].langaue.Equals(Instance.laniso))
                {
                    srows.Add(Shop.Table.Rows[i]);
                }
            }
            for (int i = 0; i < Hospital.Table.Rows.Length; i++)
            {
                if (Hospital.Table.Rows[i].langaue.Equals(Instance.laniso))
                {
                    hrows.Add(Hospital.Table.Rows[i]);
                }
            }
            iso = Instance.laniso;
        }
        // Caches the text for key ui_0001. Until the lists hold that key, the lookup returns empty
        // and is tried again each frame.
        if(langauge.Length<=0)
        {
            langauge = getTransLation("ui_0001");
        }
    }

    /// <summary>
    /// Scans every row without stopping, so a duplicated key returns the text from its last row. An
    /// unknown key, or a call made before Start, returns an empty string.
    /// </summary>
    public string getTransLation(string idx)
    {
        string reValue = string.Empty;

        for(int i = 0; i < rows.Count; i++)
        {
            if(rows[i].idx.Equals(idx))
            {
                reValue = rows[i].text;
                // Reads enrows at the same position i, which assumes both lists hold the same keys
                // in the same order.
                if (reValue.Length <= 0)
                {
                    reValue = enrows[i].text;
                }
            }
        }

        return reValue;
    }
    public string getLoading()
    {
        string reValue = string.Empty;
        // Integer Random.Range leaves out the upper bound, so si falls in 0..Count-1; the list
        // must not be empty, or this index is out of range.
        int si = Random.Range(0, lodingrows.Count);
        reValue = lodingrows[si].text;
        if (reValue.Length <= 0)
        {
            reValue = lodingenrows[si].text;
        }
        return reValue;
    }
    public string getShop()
    {
        string reValue = string.Empty;
        // Same random pick as getLoading, taken from the shop lists.
        int si = Random.Range(0, srows.Count);
        reValue = srows[si].text;
        if (reValue.Length <= 0)
        {
            reValue = senrows[si].text;
        }
        return reValue;
    }
    public string getHospital()
    {
        string reValue = string.Empty;
        // Same random pick, taken from the hospital lists.
        int si = Random.Range(0, hrows.Count);
        reValue = hrows[si].text;
        if (reValue.Length <= 0)
        {
            reValue = henrows[si].text;
        }
        return reValue;
    }

    /// <summary>
    /// Lazily caches the first instance found in the scene. A new GameObject with this component is
    /// made only when none is found and an object named GameSystemManager exists.
    /// </summary>
    public static CTransLateSystemManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(CTransLateSystemManager)) as CTransLateSystemManager;

                if (_instance == null && GameObject.Find("GameSystemManager") != null)
                {
                    _instance = new GameObject("GameSystemManager").AddComponent<CTransLateSystemManager>();

                }
            }
            return _instance;
        }
    }
}
