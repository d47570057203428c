using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class tse_DataMgr : MonoBehaviour
{
    // 0 전역변수 1 함수 2 조건
    [SerializeField]
    private DictionaryData<GlobalVar> _GlobalVar = new DictionaryData<GlobalVar>();
    [SerializeField]
    private DictionaryData<GlobalFunc> _GlobalFunc = new DictionaryData<GlobalFunc>();
    [SerializeField]
    private DictionaryData<GlobalIf> _GlobalIf = new DictionaryData<GlobalIf>();
    
    // 리소스데이터
    [SerializeField]
    private DictionaryData<ResourceObject> _ResourceObjList = new DictionaryData<ResourceObject>();

    // 씬데이터
    [SerializeField]
    private DictionaryData<SceneNode> _SceneList = new DictionaryData<SceneNode>();

    // UI 리스트
    [SerializeField]
    private DictionaryData<UIPosData> _UIPosDataList = new DictionaryData<UIPosData>();

    // 예약어 리스트
    [SerializeField]
    private List<string> _ReservedString = new List<string>();

    // 시스템 문자열
    [SerializeField]
    private Dictionary<string, string> _SystemStr = new Dictionary<string, string>();

    // 이름 색상
    [SerializeField]
    private Dictionary<string, string> _NameColor = new Dictionary<string, string>();

    // ----------------------------

    private static bool _Created = false; // 다중 실행 방지

    /// <summary>
    /// Reports the static flag, which becomes true once any instance has run Awake and stays true
    /// for every later instance, since it belongs to the class and nothing here resets it.
    /// </summary>
    public bool IsCreated()
    {
        return _Created;
    }
    /// <summary>
    /// The flag is static, so it outlives scene loads: the first instance to wake sets it, and any
    /// later instance finds it already set and destroys its own GameObject. Unity's Destroy takes
    /// effect at the end of the frame, so the rest of Awake still runs for that instance.
    /// </summary>
    void Awake() // 다중 실행 방지 코드
    {
        if (_Created)
        {
            Destroy(this.gameObject);
        }
        _Created = true;
    }
    // ----------------------------
    // 데이터 목록

    /// <summary>
    /// String-keyed table that keeps its keys in insertion order. A missing or null key reads as a
    /// fresh T, never null, so callers can test .name straight away. Records that are structs are
    /// copies: an edit must be written back with SetDicData.
    /// </summary>
    [System.Serializable]
    public class DictionaryData<T> where T : new()
    {
        /// <summary>
        /// Values by key; _keys holds the same keys in first-insertion order so that GetKeys has a
        /// fixed, repeatable order instead of relying on Dictionary enumeration.
        /// </summary>
        private Dictionary<string, T> _dic = new Dictionary<string, T>();
        /// <summary>
        /// Each key appears once: AddDicData appends only when the key is new, so re-adding a key
        /// updates its value but keeps its original position in the list.
        /// </summary>
        private List<string> _keys = new List<string>();

        // 같은 키가 다시 오면 덮어쓴다
        public void AddDicData(string _key, T _data)
        {
            // Dictionary.ContainsKey throws on a null key, so AddDicData needs a non-null key,
            // unlike GetData and IsData, which test for null first.
            if (this._dic.ContainsKey(_key) == false)
            {
                this._keys.Add(_key);
            }
            this._dic[_key] = _data;
        }
        // 없는 키는 무시한다
        public void SetDicData(string _key, T _data)
        {
            // Only replaces and never adds, so a record fetched for an unknown id (a default
            // record whose name is null) can be edited and written back without creating an entry.
            // Passing a null key is quietly ignored through IsData.
            if (IsData(_key) == false)
            {
                return;
            }
            this._dic[_key] = _data;
        }
        public T GetData(string _key)
        {
            T _data;
            // The null test comes first because Dictionary.TryGetValue throws on a null key.
            if (_key == null || this._dic.TryGetValue(_key, out _data) == false)
            {
                // A new value on every miss: edits made to it are not stored anywhere unless the
                // caller passes it to AddDicData.
                return new T();
            }
            return _data;
        }
        // 키 목록의 복사본 (입력 순서)
        public List<string> GetKeys()
        {
            // A copy, so callers may loop over the keys while calling SetDicData or AddDicData
            // without the list changing under them; a key added during the loop does not appear in
            // a copy already taken.
            return new List<string>(this._keys);
        }
        public bool IsData(string _key)
        {
            if (_key == null)
            {
                return false;
            }
            return this._dic.ContainsKey(_key);
        }
    }

    /// <summary>
    /// Ordered list of scene parts. GetList returns default for an index out of range.
    /// </summary>
    [System.Serializable]
    public class ListData<T>
    {
        private List<T> _list = new List<T>();

        public void AddListData(T _data)
        {
            this._list.Add(_data);
        }
        public int GetCount()
        {
            return this._list.Count;
        }
        public T GetList(int i)
        {
            // An index below 0 or at Count and above gives default(T), which is null for the class
            // types stored here, so callers can probe past the end without an exception.
            if (i < 0 || i >= this._list.Count)
            {
                return default(T);
            }
            return this._list[i];
        }
        public ReadOnlyCollection<T> GetListData()
        {
            // A read-only view over the live list, so later AddListData calls show up in it, but
            // nothing can be added or removed through it.
            return this._list.AsReadOnly();
        }
    }
    // ----------------------------
    // 다음은 전역 변수 함수

    // 전역변수 데이터
    // A struct: GetData hands out a copy, so every edit is written back with SetDicData.
    public struct GlobalVar
    {
        /// <summary>
        /// The name is how the code tells a stored variable from the default record GetData returns
        /// for an unknown id: stored ones carry their id here, the default has null.
        /// </summary>
        public string name;
        public int type; // 0 정수, 1 문자열 (소수도 문자열로 저장)
        /// <summary>
        /// ResetVar copies def_int and def_str back into data_int and data_str, so the def fields
        /// are the values a new game starts from.
        /// </summary>
        public int def_int; // 초기값
        public int data_int;
        public string def_str; // 초기값
        public string data_str;
    }

    // 변수처리
    // 전역변수 ----------------------------
    public DictionaryData<GlobalVar> GetVar()
    {
        // Returns the live table, not a copy, so callers can add records directly with AddDicData
        // and bypass SetVar's rules for choosing a type.
        return this._GlobalVar;
    }

    // 변수를 리스트로 받는다          
    public List<string> GetVarKeys()
    {        
        return this._GlobalVar.GetKeys();
    }
    /// <summary>
    /// An unknown id reads as a default record of type 0, so it prints "0". Type 0 prints data_int
    /// as text; any other type returns data_str, which stays null for a text variable whose def_str
    /// and data_str were never given.
    /// </summary>
    public string GetVar(string _id, int _language)
    {
        if (this._GlobalVar.GetData(_id).type == 0)
        {
            return this._GlobalVar.GetData(_id).data_int.ToString();
        }
        else
        {            
            // Languages 2, 3 and 4 each replace one fixed stored value of the $이름 variable with a
            // fixed romanized text; any other language or value returns data_str unchanged.
            if (_language == 2 && _id == "$이름" && this._GlobalVar.GetData(_id).data_str == "편식")
            {
                return "Pyunsik";
            }
            if (_language == 3 && _id == "$이름" && this._GlobalVar.GetData(_id).data_str == "편식")
            {
                return "Pyunsik";
            }
            if (_language == 4 && _id == "$이름" && this._GlobalVar.GetData(_id).data_str == "편식")
            {
                return "Pyunsik";
            }
            return this._GlobalVar.GetData(_id).data_str;
        }
    }
    /// <summary>
    /// Console form ("var X"). The variable's own type decides how it is printed, so the given type
    /// is not used, and language 0 leaves the name unchanged.
    /// </summary>
    public string GetVar(string _id, TSE_VAR_TYPE _type)
    {
        return GetVar(_id, 0);
    }
    public int GetVarInt(string _id)
    {
        // Reads data_int whatever the variable's type, so an unknown id gives 0 from the default
        // record rather than an error.
        return this._GlobalVar.GetData(_id).data_int;
    }
    public float GetVarFloat(string _id)
    {
        float fData = 0f;
        // float.TryParse follows the current culture and leaves 0 when the text is null or
        // unreadable, so a missing variable reads as 0. The text normally comes from
        // SetVar(float), whose float.ToString also follows the current culture.
        float.TryParse(this._GlobalVar.GetData(_id).data_str, out fData);
        return fData;
    }
    public void SetVar(string _id, string _data)
    {
        // GetData never returns null, so a missing variable is detected by an empty name; a stored
        // record with an empty name is treated the same way and replaced.
        GlobalVar globalVar = this._GlobalVar.GetData(_id);
        // 없는 변수 새로 생성함
        if (globalVar.name == null || globalVar.name == "")
        {
            globalVar = new GlobalVar();
            globalVar.name = _id;
            // A variable first created from text is always int: the text is parsed, and text that
            // is not an integer, such as "1.5" or "abc", stores 0 because int.TryParse writes 0 to
            // its out value on failure.
            globalVar.type = 0;
            globalVar.def_int = 0;
            globalVar.data_int = 0;
            int.TryParse(_data, out globalVar.def_int);
            int.TryParse(_data, out globalVar.data_int);
            // AddDicData appends the id to the key order, so new variables show up last in
            // GetVarKeys.
            this._GlobalVar.AddDicData(_id, globalVar);
            return;
        }
        // 있으면 변수값을 바꿔줌
        else
        {
            if (globalVar.type == 0) // 여기서 형 구분
            {
                // Unparsable text overwrites the int with 0 rather than leaving it as it was,
                // since TryParse zeroes its out argument; e.g. SetVar("$x", "abc") on an int
                // variable holding 7 leaves 0.
                int.TryParse(_data, out globalVar.data_int);
            }
            else
            {
                globalVar.data_str = _data;
            }
            this._GlobalVar.SetDicData(_id, globalVar);
        }
    }
    public void SetVar(string _id, float _data)
    {
        GlobalVar globalVar = this._GlobalVar.GetData(_id);
        // 없는 변수 새로 생성함
        if (globalVar.name == null || globalVar.name == "")
        {
            globalVar = new GlobalVar();
            globalVar.name = _id;
            // A variable first created from a float is text (type 1) holding float.ToString in
            // both def_str and data_str; e.g. 0.5f stores "0.5" under a culture that uses '.' as
            // the decimal mark.
            globalVar.type = 1;
            globalVar.def_str = _data.ToString();
            globalVar.data_str = _data.ToString();
            this._GlobalVar.AddDicData(_id, globalVar);
            return;
        }
        else // 있으면 변수값을 바꿔줌
        {
            // An existing variable keeps its stored type here; only its text field changes.
            globalVar.data_str = _data.ToString();
            this._GlobalVar.SetDicData(_id, globalVar);
        }
    }
    public void SetVar(string _id, int _data)
    {
        GlobalVar globalVar = this._GlobalVar.GetData(_id);
        // 없는 변수 새로 생성함
        if (globalVar.name == null || globalVar.name == "")
        {
            globalVar = new GlobalVar();
            globalVar.name = _id;
            // Created as int with the value as both default and current, so ResetVar's first loop
            // later brings it back to this first value.
            globalVar.type = 0;
            globalVar.def_int = _data;
            globalVar.data_int = _data;
            this._GlobalVar.AddDicData(_id, globalVar);
            return;
        }
        // 있으면 변수값을 바꿔줌
        else
        {
            if (globalVar.type == 0)
            {
                globalVar.data_int = _data;
            }
            else
            {
                // A text variable receives the number as text, e.g. 42 becomes "42"; its int field
                // is left as it was.
                globalVar.data_str = _data.ToString();
            }            
            this._GlobalVar.SetDicData(_id, globalVar);
        }
    }
    /// <summary>
    /// Order matters: the loop first puts every variable back to its def values, then the SetVar
    /// calls overwrite the game-state ones from _Gmbase, so SetGmbase must have run before this or
    /// they all start at 0. Any of them that does not exist yet is created by SetVar, with its type
    /// chosen by the overload used (int, or text for the float seed). _scene is read only for save
    /// records that decide the ending bonuses.
    /// </summary>
    public void ResetVar(tse_SceneMgr _scene, int iDLC)
    {
        int i;
        // GetKeys returns a copy, so writing each record back with SetDicData inside the loop does
        // not disturb the iteration.
        List<string> list = this._GlobalVar.GetKeys();
        
        for (i = 0; i < list.Count; i++)
        {
            GlobalVar Dv_data = this._GlobalVar.GetData(list[i]);
            Dv_data.data_int = Dv_data.def_int;
            Dv_data.data_str = Dv_data.def_str;
            this._GlobalVar.SetDicData(list[i], Dv_data);
        }
        SetVar("$손님변화", 0);
        SetVar("$영업일", _Gmbase.day);        
        SetVar("$시급", _Gmbase.Salary_min);
        // The three starting affection values set here are overwritten just below when iDLC is 1,
        // 2 or 3.
        SetVar("$편수희호감도", _Gmbase.love1);
        SetVar("$아델라호감도", _Gmbase.love2);
        SetVar("$방예나호감도", _Gmbase.love3);
        
        SetVar("$전주손님", 0);
        SetVar("$전주매출", 0);
        SetVar("$랜덤시드", 0.0f);

        // dlc 번호 최초 설정
        SetVar("$dlc", iDLC);

        SetVar("$팬클럽등급", _Gmbase.fan_grade);
        SetVar("$팬클럽멤버", _Gmbase.fan_member);
        // The fan-club growth rate is set again in the DLC1 bonus block further down, which
        // decides its final value.
        SetVar("$팬클럽증가율", _Gmbase.fan_inc);
        SetVar("$팬클럽보너스", _Gmbase.fan_bonus);

        SetVar("$포인트등급", _Gmbase.sq_grade);
        SetVar("$포인트", _Gmbase.sq_point);
        SetVar("$포인트보너스", _Gmbase.sq_bonus);
        // DLC용 초기화
        if (iDLC == 1)
        {
            // Each of DLCs 1, 2 and 3 raises a different one of the three affection values to 100
            // and sets the other two to 50; any other iDLC keeps the _Gmbase starting values.
            SetVar("$편수희호감도", 50);
            SetVar("$아델라호감도", 100);
            SetVar("$방예나호감도", 50);            
        }
        if (iDLC == 2)
        {
            SetVar("$편수희호감도", 50);
            SetVar("$아델라호감도", 50);
            SetVar("$방예나호감도", 100);
        }
        if (iDLC == 3)
        {
            SetVar("$편수희호감도", 100);
            SetVar("$아델라호감도", 50);
            SetVar("$방예나호감도", 50);
        }

        // 보너스 처리
        if (_scene._save.GetItem("ep", 28)._clear == 0 || iDLC == 1 || iDLC == 2 || iDLC == 3)
        {
            SetVar("$편의점자금", _Gmbase.store);
            SetVar("$편수희보너스", 0);
        }
        else
        {
            // Reached only when iDLC is not 1, 2 or 3 and the save's "ep" record 28 has a nonzero
            // _clear: the bonus is added to the starting amount and also kept in its own variable.
            // E.g. store 10,000,000 with end_p_bonus 500,000 gives 10,500,000 and a bonus variable
            // of 500,000; in the other branch the bonus variable is 0. The next three blocks
            // follow the same pattern with records 54, 73 and 74.
            SetVar("$편의점자금", _Gmbase.store + _Gmbase.end_p_bonus);
            SetVar("$편수희보너스", _Gmbase.end_p_bonus);
        }
        if (_scene._save.GetItem("ep", 54)._clear == 0 || iDLC == 1 || iDLC == 2 || iDLC == 3)
        {
            SetVar("$손님지갑", _Gmbase.wallet);
            SetVar("$아델라보너스", 0);
        }
        else
        {
            SetVar("$손님지갑", _Gmbase.wallet + _Gmbase.end_a_bonus);
            SetVar("$아델라보너스", _Gmbase.end_a_bonus);
        }
        if (_scene._save.GetItem("ep", 73)._clear == 0 || iDLC == 1 || iDLC == 2 || iDLC == 3)
        {
            SetVar("$손님수", _Gmbase.costomer);
            SetVar("$방예나보너스", 0);
        }
        else
        {
            SetVar("$손님수", _Gmbase.costomer + _Gmbase.end_b_bonus);
            SetVar("$방예나보너스", _Gmbase.end_b_bonus);
        }
        if (_scene._save.GetItem("ep", 74)._clear == 0 || iDLC == 1 || iDLC == 2 || iDLC == 3)
        {
            SetVar("$소지금", _Gmbase.money);
            SetVar("$솔로보너스", 0);
        }
        else
        {
            SetVar("$소지금", _Gmbase.money + _Gmbase.end_s_bonus);
            SetVar("$솔로보너스", _Gmbase.end_s_bonus);
        }
        if (_scene._save.GetItem("ep_dlc1", 26)._clear == 0 || iDLC == 0 || iDLC == 2 || iDLC == 3)
        {
            SetVar("$팬클럽증가율", _Gmbase.fan_inc);
            SetVar("$DLC1보너스", 0);
        }
        else
        {
            // The DLC1 bonus uses the reverse test: it applies only when iDLC is not 0, 2 or 3 and
            // "ep_dlc1" record 26 has a nonzero _clear, and it is added to the fan-club growth
            // rate rather than to an amount of money.
            SetVar("$팬클럽증가율", _Gmbase.fan_inc + _Gmbase.end_dlc1_bonus);
            SetVar("$DLC1보너스", _Gmbase.end_dlc1_bonus);
        }
        if (_scene._save.GetItem("ep_dlc2", 31)._clear == 0 || iDLC == 0 || iDLC == 1 || iDLC == 3)
        {
            SetVar("$DLC2보너스", 0);
        }
        else
        {
            // The DLC2 bonus is only stored in its own variable; this method adds it to no other
            // value.
            SetVar("$DLC2보너스", _Gmbase.end_dlc2_bonus);
        }        
    }

    // 함수 데이터
    public struct GlobalFunc
    {
        /// <summary>
        /// Marks a stored function the same way as GlobalVar.name; RunFunc does nothing when it is
        /// null or empty.
        /// </summary>
        public string name;
        public string data; // ;로 구분된 문장
    }

    // 함수 처리
    // 함수 ----------------------------
    public DictionaryData<GlobalFunc> GetFunc()
    {
        // The live table of named statement lists that RunFunc executes.
        return this._GlobalFunc;
    }

    // 함수를 리스트로 받는다          
    public List<string> GetFuncKeys()
    {
        return this._GlobalFunc.GetKeys();
    }
    /// <summary>
    /// Runs the named function's ';'-separated statements in order, each through SubFunc, so a
    /// later statement sees the changes of earlier ones; e.g. "$a=5;$b=$a" leaves $b at 5 when both
    /// are int variables. An empty or unknown name does nothing.
    /// </summary>
    public void RunFunc(string _name)
    {
        if (_name == "" || _name == null)
        {
            return;
        }

        GlobalFunc globalFunc = this._GlobalFunc.GetData(_name);
        if (globalFunc.name == "" || globalFunc.name == null)
        {
            return;
        }

        // A trailing ';' or ";;" yields an empty piece, which SubFunc skips because it holds no
        // operator.
        string[] _temp = globalFunc.data.Split(';');

        for (int i = 0; i < _temp.Length; i++)
        {
            SubFunc(_temp[i]);
        }
    }

    /// <summary>
    /// Applies one statement "left op right" to a global variable. The operator is the first of = +
    /// - * / % found when tested in that order, not the leftmost in the text, and the text is split
    /// on that character with only the first two pieces used. So "$a+=5" counts as assignment with
    /// left side "$a+", which names no variable and changes nothing; write "$a+5" instead.
    /// </summary>
    private void SubFunc(string _data)
    {
        int iState;
        string[] _temp;

        // 숫자와 연산하는 문자열은 정수만 가능하다.
        // 범위 기호는 @로 한다.
        // 소지금=@[최소]~[최대]
        // @100~200 범위를 구해서 나온 정수를 사용한다.
        // 사칙연산도 int형으로
        // 나머지연산 %

        // = 값을 할당한다.
        // + 값을 증가시킨다.
        // - 값을 줄인다.
        // * 값을 곱한다.
        // / 값을 나눈다.
        // % 값을 나머지 연산한다.
        if (_data.IndexOf("=") > -1)
        {
            // 할당한다.
            iState = 0;
            _temp = _data.Split('=');
        }
        else if (_data.IndexOf("+") > -1)
        {
            // 더한다.
            iState = 1;
            _temp = _data.Split('+');
        }
        else if (_data.IndexOf("-") > -1)
        {
            // 뺸다.
            iState = 2;
            _temp = _data.Split('-');
        }
        else if (_data.IndexOf("*") > -1)
        {
            // 곱한다.
            iState = 3;
            _temp = _data.Split('*');
        }
        else if (_data.IndexOf("/") > -1)
        {
            // 나눈다.
            iState = 4;
            _temp = _data.Split('/');
        }
        else if (_data.IndexOf("%") > -1)
        {
            // 나머지 연산.
            iState = 5;
            _temp = _data.Split('%');
        }
        else 
        {
            // 종료한다
            return;
        }

        // 왼쪽 변수를 가져온다
        GlobalVar Dv_data_left = this._GlobalVar.GetData(_temp[0]);
        // 오른쪽 변수를 가져온다
        GlobalVar Dv_data_right = this._GlobalVar.GetData(_temp[1]);

        // temp에 오른쪽 결과값을 불러온다
        int iData = 0;
        // An unknown left variable comes back as a default record (name null, type 0): the
        // arithmetic still runs on that copy, but SetDicData with a null name stores nothing, so
        // the statement has no effect.
        string strData = "";
        // string이나 int 소수 에 따른 분기문 필요
        // 없는 변수면
        if (Dv_data_right.name == null || Dv_data_right.name == "")
        {
            // 정수에 대한 처리
            if (Dv_data_left.type == 0)
            {
                // 상수이면
                strData = _temp[1];
                // 범위연산이면
                if (strData.Substring(0, 1) == "@")
                {
                    // Range form "@min~max": both ends are parsed as ints and Random.Range's int
                    // overload excludes its max, hence the +1; e.g. "@100~200" yields any value
                    // from 100 to 200 inclusive. An end that fails to parse becomes 0, since
                    // TryParse overwrites the starting value.
                    strData = strData.Substring(1);
                    string[] _range = strData.Split('~');
                    int iRangeMin = 0;
                    int iRangeMax = 1;
                    int.TryParse(_range[0], out iRangeMin);
                    int.TryParse(_range[1], out iRangeMax);
                    iData = Random.Range(iRangeMin, iRangeMax + 1);                    
                    // 랜덤복권 구매처리
                    if (Dv_data_left.name == "$로또" && GetVarInt("$소지금") > 100000000 && iData < 1001)
                    {
                        // For the $로또 variable only, when $소지금 is above 100,000,000, a roll below
                        // 1001 is raised to 1001, so the result is at least 1001.
                        iData = 1001;
                    }
                }
                // 상수 정수형
                else
                {
                    // A constant that is not an integer gives 0, e.g. "$a=1.5" on an int variable
                    // stores 0.
                    int.TryParse(strData, out iData);
                }
            }
            // 소수점은 일단 상수 없음
            else
            {
                // For a text left side the constant is literal text with no range handling, so
                // "@1~3" is stored as that text.
                strData = _temp[1];
            }
        }
        else
        {
            // A right side that names a variable supplies its data_int for an int left side and
            // its data_str for a text one, whatever the right variable's own type is.
            if (Dv_data_left.type == 0)
            {
                iData = Dv_data_right.data_int;
            }
            else
            {
                strData = Dv_data_right.data_str;
            }
        }

        // 변수에 처리해줌
        if (Dv_data_left.type == 0)
        {
            // Integer arithmetic with C# rules: / truncates toward zero and % keeps the sign of
            // the left value; e.g. 7/2 gives 3 and -7%3 gives -1.
            if (iState == 0)
            {
                Dv_data_left.data_int = iData;
            }
            if (iState == 1)
            {
                Dv_data_left.data_int = Dv_data_left.data_int + iData;
            }
            if (iState == 2)
            {
                Dv_data_left.data_int = Dv_data_left.data_int - iData;
            }
            if (iState == 3)
            {
                Dv_data_left.data_int = Dv_data_left.data_int * iData;
            }
            if (iState == 4)
            {
                Dv_data_left.data_int = Dv_data_left.data_int / iData;
            }
            if (iState == 5)
            {
                Dv_data_left.data_int = Dv_data_left.data_int % iData;
            }
            
            // The three affection variables are clamped at 100 from above after the operation,
            // e.g. 95 plus 10 stores 100; no lower bound is applied here.
            if (Dv_data_left.name == "$편수희호감도" && Dv_data_left.data_int  > 100)
            {
                Dv_data_left.data_int = 100;
            }
            if (Dv_data_left.name == "$아델라호감도" && Dv_data_left.data_int > 100)
            {
                Dv_data_left.data_int = 100;
            }
            if (Dv_data_left.name == "$방예나호감도" && Dv_data_left.data_int > 100)
            {
                Dv_data_left.data_int = 100;
            }
            this._GlobalVar.SetDicData(Dv_data_left.name, Dv_data_left);
        }
        else
        {
            // Text variables support only = (replace) and + (append); for the other operators the
            // value is written back unchanged. When the right side produced no text, iData is
            // used, which stays 0 on this path, so "$s=" stores "0" and "$s+abc" on "x" gives
            // "xabc".
            if (strData == null || strData == "")
            {
                strData = iData.ToString() ?? "";
            }
            if (iState == 0)
            {
                Dv_data_left.data_str = strData;
            }
            if (iState == 1)
            {
                Dv_data_left.data_str = Dv_data_left.data_str + strData;
            }            
            this._GlobalVar.SetDicData(Dv_data_left.name, Dv_data_left);
        }
    }
    // 조건문 데이터
    public struct GlobalIf
    {
        /// <summary>
        /// A null or empty name means no such condition, and CheckIf returns false for it.
        /// </summary>
        public string name;
        /// <summary>
        /// The expression CheckIf evaluates; the remaining fields are not read by CheckIf.
        /// </summary>
        public string cond;
        public string _scene; // 참일 때 이동할 씬
        public int _page; // 1부터
        public string _func;
        public string _if;
        public string _tag;
    }

    // 조건문 처리
    // ----------------------------
    public DictionaryData<GlobalIf> GetIf()
    {
        return this._GlobalIf;
    }

    // 조건문을 리스트로 받는다          
    public List<string> GetIfKeys()
    {
        return this._GlobalIf.GetKeys();
    }
    public GlobalIf GetIf(string strID)
    {
        // An unknown id gives a default record whose fields are all null or 0.
        return this._GlobalIf.GetData(strID);
    }

    /// <summary>
    /// Evaluates the named condition's cond text strictly left to right with no precedence: '&amp;'
    /// makes the next operand combine by AND, '|' by OR, and the first operand is simply assigned.
    /// E.g. "$a==1|$b==2&amp;$c==3" means ((a OR b) AND c). A '$' term runs until the next ')', '|'
    /// or '&amp;', and '(' takes the text up to its matching ')' and passes it to CheckIf again. An
    /// empty cond returns true.
    /// </summary>
    public bool CheckIf(string _name)
    {
        if (_name == "" || _name == null)
        {
            return false;
        }

        GlobalIf globalIf = this._GlobalIf.GetData(_name);
        if (globalIf.name == "" || globalIf.name == null)
        {
            return false;
        }

        // 괄호치고 하나씩 검사, 조건문 검사
        // 괄호 안으로 재귀 호출
        string strCal = globalIf.cond;
        int iMax = strCal.Length;
        int i, j;
        char[] temp = globalIf.cond.ToCharArray();
        char chTemp;
        int iState = 0;
        // and or
        int iClose;
        string strCompare;
        bool bResult = true;

        // i moves forward in every branch, past a group, to the end of a term or by one for an
        // operator, so the loop ends.
        for (i = 0; i < iMax; )
        {
            chTemp = temp[i];
            // 괄호가 나오는 경우
            if (chTemp == '(')
            {
                // iClose counts depth starting at the '(' itself, so inner pairs are passed over;
                // e.g. "(a(b)c)" stops at the last ')'. With no matching ')', j ends at the text
                // length and the group takes the rest of the text.
                iClose = 0;
                // 닫는 괄호가 나올때까지
                for (j = i; j < iMax; j++)
                {
                    chTemp = temp[j];
                    if (chTemp == '(')
                    {
                        iClose++;
                    }
                    if (chTemp == ')')
                    {
                        iClose--;
                        if (iClose == 0)
                        {
                            break;
                        }
                    }
                }

                // 괄호안의 문자열을 가져온다
                strCompare = strCal.Substring(i + 1, j - i - 1);
                // 연산처리
                if (iState == 0)
                {
                    // The first operand, or any before an operator has been seen, replaces the
                    // running result instead of combining with it.
                    bResult = CheckIf(strCompare);
                }
                if (iState == 1)
                {
                    // AND with a group: a false group makes the result false, a true one leaves it
                    // as it was.
                    if (CheckIf(strCompare) == true)
                    {
                        if (bResult == true)
                        {
                            bResult = true;
                        }
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                if (iState == 2)
                {
                    if (CheckIf(strCompare) == true || bResult == true)
                    {
                        bResult = true;
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                // 괄호처리 및 연산처리 완료
                i = j + 1;
            }
            // $가 나오는 경우 뒤에서 처리
            // 사칙연산으로 연산생성해서 바로 처리
            // 연산이 끝나면 return

            else if (chTemp == '$')
            {
                // A term keeps every character up to ')', '|' or '&', spaces included. "&&" works
                // like a single '&', since the second one only sets the AND state again.
                for (j = i + 1; j < iMax; j++)
                {
                    chTemp = temp[j];
                    if (chTemp == ')' || chTemp == '|' || chTemp == '&')
                    {
                        break;
                    }
                }

                // 괄호안의 문자열을 가져온다
                strCompare = strCal.Substring(i, j - i);
                // 연산처리
                if (iState == 0)
                {
                    bResult = OneIf(strCompare);
                }
                if (iState == 1)
                {
                    if (OneIf(strCompare) == true && bResult != false)
                    {
                        bResult = true;
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                if (iState == 2)
                {
                    if (OneIf(strCompare) == true || bResult == true)
                    {
                        bResult = true;
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                // 괄호처리 및 연산처리 완료
                i = j;
            }
            // and
            else if (chTemp == '&')
            {
                iState = 1;
                i++;
            }
            // or
            else if (chTemp == '|')
            {
                iState = 2;
                i++;
            }
            else
            {
                // Any other character between terms ends the evaluation with false, so a space
                // after ')' or before '$' makes the whole condition false.
                return false;
            }
        }

        return bResult;
    }

    /// <summary>
    /// Compares one "$name op value" term. Operators are tried as == != &gt;= =&gt; &lt;= =&lt;
    /// &gt; &lt; and then a lone '=', so two-character forms win over their one-character parts and
    /// '=' alone means equality; "=&gt;" and "=&lt;" are accepted as &gt;= and &lt;=. A left side
    /// that is not a stored variable gives false.
    /// </summary>
    private bool OneIf(string strCal)
    {
        //비교 사칙연산
        // ==
        // !=
        // >=
        // <=
        // >
        // <
        int iState;
        string[] _temp;
        if (strCal.IndexOf("==") > -1)
        {
            iState = 0;
            _temp = strCal.Split(new string[] { "==" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("!=") > -1)
        {
            iState = 1;
            _temp = strCal.Split(new string[] { "!=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf(">=") > -1)
        {
            iState = 2;
            _temp = strCal.Split(new string[] { ">=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("=>") > -1)
        {
            iState = 2;
            _temp = strCal.Split(new string[] { "=>" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("<=") > -1)
        {
            iState = 3;
            _temp = strCal.Split(new string[] { "<=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("=<") > -1)
        {
            iState = 3;
            _temp = strCal.Split(new string[] { "=<" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf(">") > -1)
        {
            iState = 4;
            _temp = strCal.Split(new string[] { ">" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("<") > -1)
        {
            iState = 5;
            _temp = strCal.Split(new string[] { "<" }, System.StringSplitOptions.None);
        }
        // =이면 2번 처리
        else if (strCal.IndexOf("=") > -1)
        {
            iState = 0;
            _temp = strCal.Split(new string[] { "=" }, System.StringSplitOptions.None);
        }
        // 나와선 안되는코드 예비용
        else if (strCal.IndexOf("&gt;=") > -1)
        {
            iState = 2;
            _temp = strCal.Split(new string[] { "&gt;=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("&lt;=") > -1)
        {
            iState = 3;
            _temp = strCal.Split(new string[] { "&lt;=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("&gt;") > -1)
        {
            iState = 4;
            _temp = strCal.Split(new string[] { "&gt;" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("&lt;") > -1)
        {
            iState = 5;
            _temp = strCal.Split(new string[] { "&lt;" }, System.StringSplitOptions.None);
        }
        else
        {
            // 없는 연산자                
            return false;
        }
        // The pieces are used as they stand, so spaces around the operator become part of the name
        // or value; "$a == 3" looks up "$a " and returns false.
        GlobalVar Dv_data_left = this._GlobalVar.GetData(_temp[0]);
        if (Dv_data_left.name == null || Dv_data_left.name == "")
        {
            // Left에 없는 변수
            return false;
        }
        // 오른쪽이 변수이냐 아니냐에 따른 분기필요
        GlobalVar Dv_data_right = this._GlobalVar.GetData(_temp[1]);
        string strData = "";
        int iData = 0;
        if (Dv_data_right.name == null || Dv_data_right.name == "")
        {
            // Right side that is not a variable: its text is the literal, or for "@min~max" a
            // random integer in the inclusive range, as in SubFunc.
            strData = _temp[1];
            if (strData.Substring(0, 1) == "@")
            {
                strData = strData.Substring(1);
                string[] _range = strData.Split('~');
                int iRangeMin = 0;
                int iRangeMax = 1;
                int.TryParse(_range[0], out iRangeMin);
                int.TryParse(_range[1], out iRangeMax);
                iData = Random.Range(iRangeMin, iRangeMax + 1);
            }
        }
        else
        {
            if (Dv_data_right.type == 0)
            {
                iData = Dv_data_right.data_int;
            }
            else
            {
                strData = Dv_data_right.data_str;
            }
        }
        // Text variables compare only with == and != against strData, the literal text or a text
        // variable's value; the four ordering operators always give false for them.
        if (Dv_data_left.type == 1)
        {
            if (iState == 0)
            {
                if (Dv_data_left.data_str == strData)
                {
                    return true;
                }
            }
            if (iState == 1)
            {
                if (Dv_data_left.data_str != strData)
                {
                    return true;
                }
            }
            if (iState == 2)
            {
                return false;
            }
            if (iState == 3)
            {
                return false;
            }
            if (iState == 4)
            {
                return false;
            }
            if (iState == 5)
            {
                return false;
            }
        }
        else
        {
            // 숫자 문자열일 때만 값으로 바꾼다
            int iParse;
            // When the right side was an int variable or a range, strData is empty and the parse
            // fails, so iData keeps that value; a literal is parsed here, and one that is not an
            // integer leaves iData at 0. E.g. "$소지금>=5000" compares data_int with 5000.
            if (int.TryParse(strData, out iParse))
            {
                iData = iParse;
            }
            if (iState == 0)
            {
                if (Dv_data_left.data_int == iData)
                {
                    return true;
                }
            }
            if (iState == 1)
            {
                if (Dv_data_left.data_int != iData)
                {
                    return true;
                }
            }
            if (iState == 2)
            {
                if (Dv_data_left.data_int >= iData)
                {
                    return true;
                }
            }
            if (iState == 3)
            {
                if (Dv_data_left.data_int <= iData)
                {
                    return true;
                }
            }
            if (iState == 4)
            {
                if (Dv_data_left.data_int > iData)
                {
                    return true;
                }
            }
            if (iState == 5)
            {
                if (Dv_data_left.data_int < iData)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // 리소스 오브젝트 데이터
    // A class whose name starts as "": a missing object reads with name "" and a null file.
    public class ResourceObject
    {
        public string name = "";
        public string resourceType;
        public string category;
        public int width;
        public int height;
        public int frame;
        public string ex;
        public string file; // 프레임 파일 1
        public string file2; // 프레임 파일 2
        public string file3; // 프레임 파일 3
    }

    // 리소스 오브젝트   
    public DictionaryData<ResourceObject> GetResourceObjList()
    {
        return this._ResourceObjList;
    }
    public ResourceObject GetLMObject(string strID)
    {
        return this._ResourceObjList.GetData(strID);
    }
    public bool IsLMObject(string strID)
    {
        if (this._ResourceObjList.IsData(strID) == false)
        {
            return false;
        }
        return true;
    }
    public string GetLMFile(string strID)
    {
        if (strID == null)
        {
            return null;
        }
        return this._ResourceObjList.GetData(strID).file;
    }
    // 씬 데이터
    public class SceneNode
    {
        public string name;
        public ListData<Layer> layerList;
        public ListData<Page> pageList;
        public ListData<LMImageCheck> checkList;

        /// <summary>
        /// The three lists start null, so InitList must run before anything is added; calling it
        /// again discards what had been added.
        /// </summary>
        public void InitList()
        {
            this.layerList = new ListData<Layer>();
            this.pageList = new ListData<Page>();
            this.checkList = new ListData<LMImageCheck>();
        }
    }
    public class Layer
    {
        public string name;
        public string objectID;
        public int index; // 평면화된 목록에서의 위치, 0은 배경
    }
    public class LMImageCheck
    {
        public string name;
        public int page; // 페이지 위치 (id 아님)
        public int type; // 10/11 이미지 in/out, 0/1 배경 in/out, 2 reserved
    }
    public class Page
    {
        public int id;
        public string comment;
        public int delayTime; // -1 클릭 대기, 0보다 크면 ms
        public SoundData bgm;
        public SoundData sound;
        public ListData<ImageData> imageListIn;
        public ListData<ImageData> imageListOut;
        public BGData bgIn;
        public BGData bgOut;
        public ContentData content;
        public LMSwitchData lmSwitch;
        public LMGoToData lmGotoData;

        /// <summary>
        /// Creates only the two image lists; the sound, background, content, switch and goto
        /// records stay null until assigned.
        /// </summary>
        public void InitList()
        {
            this.imageListIn = new ListData<ImageData>();
            this.imageListOut = new ListData<ImageData>();
        }
    }
    public class SoundData
    {
        public string name;
        public int count;
    }
    public class ImageData
    {
        public string name;
        public int x;
        public int y;
        public int width;
        public int height;
        public bool RatioFix;
        public bool Active;
        public bool multi;
        public int time;
        public int move;
        public Color32 colorFilter;
        public string fadeType; // 페이드 속성이 없으면 null
        public ImageFadeEffectData fadeEffect;
        public string invert;
        public string exType; // button, input, timer
        public ImageButtonData buttonData;
    }
    public class ImageFadeEffectData
    {
        public int x;
        public int y;
        public int widthPercent;
        public int hegithPercent;
        public int rotate;
        public string option;
        public bool alphaBlend;
        public bool sync;
    }
    public class ImageButtonData
    {
        public bool active;
        public string _scene;
        public int _page;
        public string _func;
        public string _if;
        public string _tag;
        public string _var;
    }
    public class BGData
    {
        public string name;
        public int time;
        public int move;
        public bool multi;
        public Color32 colorFilter;
        public string fadeType;
        public BGDetailData bgDetailData;
    }
    public class BGDetailData
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public int rotate;
        public string option;
    }
    public enum EALIGN
    {
        EALIGN_LEFT,
        EALIGN_MIDDLE,
        EALIGN_RIGHT
    }
    public class ContentData
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public int line;
        public byte alpha;
        public Color32 fontColor;
        public Color32 bgColor;
        public EALIGN align;
        public bool multi;
        public int speed;
        public int eventDeployment;
        public string text = ""; // LMText trims it, so it is never null
    }
    public class LMSwitchData
    {
        public int alpha;
        public int x;
        public int y;
        public int width;
        public int height;
        public int multi;
        public Color32 fontColor;
        public Color32 bgColor;
        public string title;
        public ListData<LMCaseData> caseList;

        /// <summary>
        /// caseList starts null, so this must run before any case is added.
        /// </summary>
        public void InitList()
        {
            this.caseList = new ListData<LMCaseData>();
        }
    }
    public class LMCaseData
    {
        public string title;
        public LMGoToData goTo;
    }
    public class LMGoToData
    {
        public string scene;
        public int page; // 1부터
        public string _func;
        public string _if;
        public string _tag;
    }

    // 씬데이터
    public DictionaryData<SceneNode> GetSceneList()
    {
        return this._SceneList;
    }
    // UI 위치 데이터
    public class UIPosData
    {
        public string name;
        public Vector2 position;
    }

    // UI 리스트
    public DictionaryData<UIPosData> GetUIPosDataList()
    {
        return this._UIPosDataList;
    }
    public string GetReservedString(int iID)
    {
        // An index at or past the end gives null.
        if (iID < _ReservedString.Count)
        {
            return this._ReservedString[iID];
        }
        return null;
    }
    public List<string> GetReservedString()
    {
        // Returns the live list, so changes made through it affect later GetReservedString
        // lookups.
        return this._ReservedString;
    }
    // 메시지 번호 (예약어 번호와 같다)
    public enum MessageID
    {
        GMScene2 = 8,
        Talk = 14,
        SomeOneTalk = 15,
        Quest = 17,
        LoveQuest = 18,
        NeedUseKey = 28,
        SelectItem = 29,
        MultiWindow = 30,
        Photo = 33,
        UnMultiWindow = 34,
        SecretLink = 35,
        Start = 40,
        End = 41
    }
    // 메시지 창 종류
    public enum MessageWindowType
    {
        Notice = 0,
        Notice2 = 1,
        Info = 2,
        Photo = 3
    }

    // 시스템 문자열
    // An unknown key gives "", never null.
    public string GetSytemStr(string _key)
    {
        string str;
        if (this._SystemStr.TryGetValue(_key, out str))
        {
            return str;
        }
        return "";
    }
    public void SetSytemStr(string _key, string _str)
    {
        // The indexer adds or replaces, so setting a key twice keeps the last string without an
        // exception.
        this._SystemStr[_key] = _str;
    }

    // 이름 색상
    public void AddNameColor(string _name, string _color)
    {
        // Adds or replaces the colour for that name; ClearNameColor empties the whole table.
        this._NameColor[_name] = _color;
    }
    public void ClearNameColor()
    {
        this._NameColor.Clear();
    }
    // An unknown name gives null: LMText then keeps the default colour.
    public string GetNameColor(string _name)
    {
        string str;
        if (this._NameColor.TryGetValue(_name, out str))
        {
            return str;
        }
        return null;
    }
    // 게임 기본 설정
    public struct GMBase
    {
        public int day; // 현재 진행 중인 영업일 / 초기값 1 
        public int end; // 최종기록 엔딩 번호
        public int enddlc1; // DLC1 최종 기록 엔딩 번호
        public int enddlc2; // DLC2 최종 기록 엔딩 번호
        public int enddlc3; // DLC3 최종 기록 엔딩 번호

        public int money; // 소지금 / 초기값 100,000
        public int store; // 편의점자금 / 초기값 10,000,000
        public int profit; // 수익율 할인율, 마진 계산시 사용
        public int costomer; // 하루 평균 방문 손님수 / 초기화도 설정
        public int costomer_In; // 영업시간당 기본 손님 방문수
        public int wallet; // 방문객당 기본 소비액

        public int Salary1; // 알바 시급 계산 값 1
        public int Salary2; // 알바 시급 계산 값 2
        public int Salary_min; // 일당 하한 / 초기값 66,850   
        public int Salary_max; // 일당 상한
        public int tax_i; // 4대보험
        public int[] tax_1; // 세금 1 구간
        /// <summary>
        /// GetGmIncomeTax reads six entries of tax_1 and seven of tax_2, one rate more than bounds,
        /// the last for income above the highest bound.
        /// </summary>
        public int[] tax_2; // 세금 2 비율
        public int house; // 직원숙소비
        public int phone; // 통신비
        public int electric; // 수도광열비
        public int trans; // 교통비
        public int etc; // 생활비

        public int love1; // 게임 처음 시작 편수희 호감도
        public int love2; // 게임 처음 시작 아델라 호감도
        public int love3; // 게임 처음 시작 방예나 호감도

        public int end_s_bonus; //  솔로엔딩보너스
        public int end_p_bonus; //  편수희보너스
        public int end_a_bonus; //  아델라보너스
        public int end_b_bonus; //  방예나보너스
        public int fan_grade; //  팬클럽 등급
        public int fan_member; // 팬클럽 회원수
        public int fan_inc; // 팬클럽 매출 증가율
        public int fan_bonus; // 팬클럽 추가 보너스
        public int end_dlc1_bonus; //  DALC1 엔딩보너스 (팬클럽 레벨)

        public int sq_grade; //  포인트샵 등급
        public int sq_point; // 포인트샵 포인트
        public int sq_bonus; // 포인트샵 추가 보너스      
        public int end_dlc2_bonus; //  DALC2 엔딩보너스 (포인트 추가보너스)
        public int end_dlc3_bonus; //  DALC3 엔딩보너스       
    }

    /// <summary>
    /// GMBase is a struct, so this stores a copy of its number fields; the tax arrays are
    /// references and stay shared with the caller's value.
    /// </summary>
    public void SetGmbase(GMBase data)
    {
        _Gmbase = data;
    }
    /// <summary>
    /// Returns a copy, so changing its fields has no effect here without a later SetGmbase.
    /// </summary>
    public GMBase GetGmbase()
    {
        return _Gmbase;
    }
    /// <summary>
    /// Maps one fixed Korean key to a field; an unknown key, including one for a bonus, fan-club or
    /// point field that has no key here, returns 0.
    /// </summary>
    public int GetGmbase(string str)
    {
        if (str == "영업일")
        {
            return _Gmbase.day;
        }
        if (str == "소지금")
        {
            return _Gmbase.money;
        }
        if (str == "편의점자금")
        {
            return _Gmbase.store;
        }
        if (str == "수익율")
        {
            return _Gmbase.profit;
        }
        if (str == "손님수")
        {
            return _Gmbase.costomer;
        }
        if (str == "손님지갑")
        {
            return _Gmbase.wallet;
        }
        if (str == "시급계산1")
        {
            return _Gmbase.Salary1;
        }
        if (str == "시급계산2")
        {
            return _Gmbase.Salary2;
        }
        if (str == "시급최소")
        {
            return _Gmbase.Salary_min;
        }
        if (str == "시급최대")
        {
            return _Gmbase.Salary_max;
        }
        if (str == "4대보험")
        {
            return _Gmbase.tax_i;
        }
        if (str == "집세")
        {
            return _Gmbase.house;
        }
        if (str == "통신비")
        {
            return _Gmbase.phone;
        }
        if (str == "광열비")
        {
            return _Gmbase.electric;
        }
        if (str == "교통비")
        {
            return _Gmbase.trans;
        }
        if (str == "생활비")
        {
            return _Gmbase.etc;
        }
        if (str == "편수희호감도")
        {
            return _Gmbase.love1;
        }
        if (str == "아델라호감도")
        {
            return _Gmbase.love2;
        }
        if (str == "방예나호감도")
        {
            return _Gmbase.love3;
        }
        // 현재 계산액이랑 월급액이랑 다르니 주의필요
        return 0;
    }
    // 게임 기본 설정   
    private GMBase _Gmbase;

    // 소득세
    public int GetGmIncomeTax(int money)
    {
        // 연봉
        int iTemp = (money * 12) - 1500000;
        // Bracket tax: money is a monthly amount, made yearly and reduced by a fixed 1,500,000;
        // tax_1 holds rising upper bounds and tax_2 percent rates, and iData[k] is the full tax of
        // bracket k. Income in bracket n pays its excess over bound n-1 at rate n, plus every
        // lower bracket in full, and the total is divided back by 12.
        int[] iData = new int[6];
        // Each amount is divided by 100 before the multiply, so rates apply to whole hundreds and
        // the rest is dropped; the arithmetic is int, so money*12 has to fit in an int.
        iData[0] = _Gmbase.tax_1[0] / 100 * _Gmbase.tax_2[0];
        iData[1] = (_Gmbase.tax_1[1] - _Gmbase.tax_1[0]) / 100 * _Gmbase.tax_2[1];
        iData[2] = (_Gmbase.tax_1[2] - _Gmbase.tax_1[1]) / 100 * _Gmbase.tax_2[2];
        iData[3] = (_Gmbase.tax_1[3] - _Gmbase.tax_1[2]) / 100 * _Gmbase.tax_2[3];
        iData[4] = (_Gmbase.tax_1[4] - _Gmbase.tax_1[3]) / 100 * _Gmbase.tax_2[4];
        iData[5] = (_Gmbase.tax_1[5] - _Gmbase.tax_1[4]) / 100 * _Gmbase.tax_2[5];
        if (iTemp < _Gmbase.tax_1[0])
        {
            // Below the first bound only tax_2[0] applies: e.g. a yearly 10,000,000 at rate 6
            // gives 600,000, so 50,000 a month.
            iTemp = iTemp / 100 * _Gmbase.tax_2[0];
        }
        else if (iTemp < _Gmbase.tax_1[1])
        {
            // E.g. with tax_1[0] 12,000,000, tax_1[1] 46,000,000, tax_2[0] 6, tax_2[1] 15 and
            // money 2,000,000: yearly 22,500,000, excess 10,500,000 /100*15 = 1,575,000, plus
            // iData[0] 720,000, gives 2,295,000, or 191,250 a month.
            iTemp = (iTemp - _Gmbase.tax_1[0]) / 100 * _Gmbase.tax_2[1] +
                        iData[0];
        }
        else if (iTemp < _Gmbase.tax_1[2])
        {
            iTemp = (iTemp - _Gmbase.tax_1[1]) / 100 * _Gmbase.tax_2[2] +
                        iData[0] + iData[1];
        }
        else if (iTemp < _Gmbase.tax_1[3])
        {
            iTemp = (iTemp - _Gmbase.tax_1[2]) / 100 * _Gmbase.tax_2[3] +
                        iData[0] + iData[1] + iData[2];
        }
        else if (iTemp < _Gmbase.tax_1[4])
        {
            iTemp = (iTemp - _Gmbase.tax_1[3]) / 100 * _Gmbase.tax_2[4] +
                        iData[0] + iData[1] + iData[2] + iData[3];
        }
        else if (iTemp < _Gmbase.tax_1[5])
        {
            iTemp = (iTemp - _Gmbase.tax_1[4]) / 100 * _Gmbase.tax_2[5] +
                        iData[0] + iData[1] + iData[2] + iData[3] + iData[4];
        }
        else
        {
            // Above the last bound the rate is tax_2[6], the seventh entry.
            iTemp = (iTemp - _Gmbase.tax_1[5]) / 100 * _Gmbase.tax_2[6] +
                        iData[0] + iData[1] + iData[2] + iData[3] + iData[4] + iData[5];
        }
        // 월급으로 환산해서 return
        return iTemp / 12;
    }

    // 게임 데이터
    // Text fields stay null when the data gives none: a null condition is how a missing one shows.
    public class GMEvent
    {
        public int id;
        public int clear; // 클리어한 영업일, 0 이면 미완료
        public int money;
        public int dlc;
        public int charater1;
        public int charater2;
        public int charater3;
        public int play; // oneplay
        public int now;
        public string name;
        public string disable_condition; // 사전조건
        public string disable_desc; // 사전설명
        public string desc; // 설명
        public string condition; // 출현조건
        public string func; // 실행함수
        public string scene; // 이동장면
        public int page; // 이동페이지 (1부터)
    }
    public class GMStore
    {
        public int id;
        public int locate; // 진열대 1~9
        public int sid; // 그림 번호
        public int money;
        public int dlc;
        public int sale;
        public int view;
        public int use; // 개장한 영업일, 0 이면 닫힘
        public int use_count;
        public string name;
        public string desc; // 설명
        public string disable; // 사전설명
        public string condition; // 출현조건
        public string func; // 실행함수
    }
    public class GMPromotion
    {
        public int id; // 상점 번호와 같다
        public int store;
        public int money;
        public int dlc;
        public int customer;
        public int view;
        public int use; // 사용한 영업일
        public int use_count;
        public int quest; // 연관퀘스트
        public string name;
        public string desc; // 설명
        public string condition; // 출현조건
        public string func; // 실행함수
    }
    public class GMPresent
    {
        public int id;
        public int charater; // 1~3 캐릭터, 4 팬클럽, 5 포인트, 6~8 DLC3
        public int money;
        public int dlc;
        public int love;
        public int use; // 선물한 영업일, 0 이면 미사용
        public int use_count;
        public int page; // 이동페이지 (1부터)
        public string name;
        public string desc; // 설명
        public string disable; // 사전설명
        public string condition; // 출현조건
        public string func; // 실행함수
        public string scene; // 이동장면
    }
    public class GMMsg
    {
        public int id;
        public int charater;
        public int dlc;
        public int clear; // 읽은 영업일
        public int line; // 보여준 줄 수
        public int select; // 1 이면 끝남
        public int type; // 1 이면 alert
        public List<GMMsgNode> data;
        public string desc; // 설명
        public string condition; // 출현조건
        public string func; // 실행함수
    }
    // A class: the language loader edits data[i].text in place.
    public class GMMsgNode
    {
        public int type; // 0 text, 1 img, 2 present
        public string text; // "#t=이름;내용"
    }
    public class GMQuest
    {
        public int id;
        public int vip;
        public int dlc;
        public int accept; // 수락한 영업일
        public int clear; // 완료한 영업일
        public string name;
        public string desc_m; // 미션설명
        public string desc_r; // 보상설명
        public string condition_start; // 출현조건
        public string condition_end; // 완료조건
        public string reward; // 보상
        public string text_start; // 출현대사
        public string text_end; // 완료대사
    }
    public class GMLove
    {
        public int id;
        public int charater;
        public int level; // 호감도 하한
        public int max; // 호감도 상한
        public string name;
        public string text;
    }
    public class GMVip
    {
        public int id;
        public string name;
        public string file; // some/game/ 아래 그림
        public string text1; // 퀘스트 완료 전 대사
        public string text2; // 퀘스트 완료 후 대사
    }
    public class GMComment
    {
        public int id; // 줄 위치
        public int dlc;
        public int store;
        public int promotion;
        public string text;
        public string desc;
    }

    // GMIf scans the fixed indices 0..199 of events and 0..99 of presents, so those tables must
    // be at least that long. Store 127 is the highest store id the game asks for, and chats run
    // past id 100 for gift reactions.
    private GMEvent[] eventList = new GMEvent[200];
    private GMStore[] storeList = new GMStore[200];
    private GMPromotion[] promotionList = new GMPromotion[200];
    private GMPresent[] presentList = new GMPresent[100];
    private GMMsg[] msgList = new GMMsg[200];
    private GMQuest[] questList = new GMQuest[100];
    private GMLove[] loveList = new GMLove[100];
    private GMVip[] vipList = new GMVip[100];
    // 코멘트는 줄 위치로 늘어난다
    private List<GMComment> commentList = new List<GMComment>();
    // 마지막 일반 코멘트 위치 (첫 상점 코멘트 위치 - 1)
    public int commentCount;

    // 이벤트
    public void SetGMEvent(int _id, GMEvent _data)
    {
        // Reloading an id keeps the stored clear day on the new object, so definitions can be
        // loaded again over saved progress; everything else comes from the new record. The id must
        // lie within the array or the access throws.
        if (this.eventList[_id] != null)
        {
            _data.clear = this.eventList[_id].clear;
        }
        this.eventList[_id] = _data;
    }
    public void SetGMEventClear(int _id)
    {
        // Marks the event cleared on the current $영업일, the value that GMIfOne's $event and
        // $eventnotnow tests and GetGMEventNowCharAction compare against.
        this.eventList[_id].clear = GetVarInt("$영업일");
    }
    public void SetGMEventClear(int _id, int _clear)
    {
        // This form skips an id with no record, so saved progress for an id without a definition
        // is dropped.
        if (this.eventList[_id] == null)
        {
            return;
        }
        this.eventList[_id].clear = _clear;
    }
    public GMEvent GetGMEvent(int _id)
    {
        return this.eventList[_id];
    }
    public int GetGMEventCount()
    {
        // Returns the array size (200), not the number of loaded events, so a loop up to it meets
        // null slots.
        return this.eventList.Length;
    }

    // 오늘 해당 캐릭터의 이벤트가 있었는지 검사
    public bool GetGMEventNowCharAction(int _char)
    {
        // True when any event of the current $dlc was cleared today with charater1 equal to _char;
        // charater2 and charater3 are not checked.
        for (int i = 0; i < this.eventList.Length; i++)
        {
            if (this.eventList[i] != null)
            {
                if (this.eventList[i].dlc == GetVarInt("$dlc") && this.eventList[i].clear == GetVarInt("$영업일") && this.eventList[i].charater1 == _char)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // 씬 이름으로 설명을 가져온다
    public string GetGMScene2Desc(string _scene)
    {
        // Resolution order: a few scene names are first mapped to the scene whose text they share,
        // then fixed groups return system strings data_0 to data_6, then the lowest-id event whose
        // scene matches gives its desc, and otherwise reserved string 15. The mapping is one step
        // only; e.g. "2-17" becomes "2-15" and is looked up as that.
        string strScene = _scene;
        // 같은 설명을 쓰는 씬
        if (strScene == "2-06")
        {
            strScene = "2-05";
        }
        if (strScene == "2-16")
        {
            strScene = "2-15";
        }
        if (strScene == "2-17")
        {
            strScene = "2-15";
        }
        if (strScene == "2-27E")
        {
            strScene = "2-26E";
        }
        if (strScene == "3-19-2")
        {
            strScene = "3-19";
        }
        if (strScene == "3-22")
        {
            strScene = "3-21";
        }
        if (strScene == "E-02")
        {
            strScene = "3-28E";
        }
        if (strScene == "21")
        {
            strScene = "20";
        }
        // 시스템 문자열로 설명하는 씬
        if (strScene == "2-28-STAFF" || strScene == "3-29-STAFF" || strScene == "4-20-STAFF" || strScene == "STAFF")
        {
            return GetSytemStr("data_0");
        }
        if (strScene == "32" || strScene == "33" || strScene == "35" || strScene == "38" || strScene == "40" || strScene == "43")
        {
            return GetSytemStr("data_1");
        }
        if (strScene == "sub_1" || strScene == "sub_2" || strScene == "sub_3" || strScene == "sub_4" ||
            strScene == "sub_5" || strScene == "sub_6" || strScene == "sub_7" || strScene == "sub_8")
        {
            return GetSytemStr("data_2");
        }
        if (strScene == "dlc2_extra")
        {
            return GetSytemStr("data_3");
        }
        if (strScene == "dlc3_31" || strScene == "dlc3_32" || strScene == "dlc3_33" ||
            strScene == "dlc3_34" || strScene == "dlc3_35" || strScene == "dlc3_36")
        {
            return GetSytemStr("data_4");
        }
        if (strScene == "dlc3_37" || strScene == "dlc3_38" || strScene == "dlc3_39" ||
            strScene == "dlc3_40" || strScene == "dlc3_41" || strScene == "dlc3_42")
        {
            return GetSytemStr("data_5");
        }
        if (strScene == "dlc3_43" || strScene == "dlc3_44" || strScene == "dlc3_45" ||
            strScene == "dlc3_46" || strScene == "dlc3_47" || strScene == "dlc3_48")
        {
            return GetSytemStr("data_6");
        }
        // 이벤트에서 찾는다
        for (int i = 0; i < this.eventList.Length; i++)
        {
            // A matching event whose desc is null returns null here rather than the fallback
            // string.
            if (this.eventList[i] != null && this.eventList[i].scene == strScene)
            {
                return this.eventList[i].desc;
            }
        }
        return GetReservedString(15);
    }

    // 상점
    public void SetGMStore(int _id, GMStore _data)
    {
        // Keeps use, use_count and view from a record already stored under the id, so a reload
        // does not reopen or hide stores.
        if (this.storeList[_id] != null)
        {
            _data.use = this.storeList[_id].use;
            _data.use_count = this.storeList[_id].use_count;
            _data.view = this.storeList[_id].view;
        }
        this.storeList[_id] = _data;
    }
    public void SetGMStoreUse(int _id)
    {
        // Opens the store on the current $영업일 and counts one more opening; a record must exist at
        // the id.
        this.storeList[_id].use = GetVarInt("$영업일");
        this.storeList[_id].use_count++;
    }
    /// <summary>
    /// The forms taking explicit values write saved progress back and skip ids with no record; this
    /// one leaves view unchanged.
    /// </summary>
    public void SetGMStoreUse(int _id, int _use, int _use_count)
    {
        if (this.storeList[_id] == null)
        {
            return;
        }
        this.storeList[_id].use = _use;
        this.storeList[_id].use_count = _use_count;
    }
    public void SetGMStoreUse(int _id, int _use, int _use_count, int _view)
    {
        if (this.storeList[_id] == null)
        {
            return;
        }
        this.storeList[_id].use = _use;
        this.storeList[_id].use_count = _use_count;
        this.storeList[_id].view = _view;
    }
    public GMStore GetGMStore(int _id)
    {
        return this.storeList[_id];
    }
    public int GetGMStoreCount()
    {
        // Array size (200), not the count of loaded stores.
        return this.storeList.Length;
    }
    public void SetGMStoreView(int _id)
    {
        // view 1 marks the store as already offered, which removes it from GetGMStoreView's
        // search.
        this.storeList[_id].view = 1;
    }
    /// <summary>
    /// True when every store of the DLC has been opened at least once (use_count above 0); true as
    /// well when the DLC has no stores, since both counts stay 0.
    /// </summary>
    public bool GetGMStoreClearCount(int iDLC)
    {
        int iMax = 0;
        int iData = 0;
        for (int i = 0; i < this.storeList.Length; i++)
        {
            if (this.storeList[i] != null)
            {
                if (this.storeList[i].dlc == iDLC && this.storeList[i].use_count > 0)
                {
                    iData++;
                }
                if (this.storeList[i].dlc == iDLC)
                {
                    iMax++;
                }
            }
        }
        if (iMax == iData)
        {
            return true;
        }
        return false;
    }
    // 해당 위치에 개장된 상점
    public GMStore GetGMStoreUse(int _locate)
    {
        // Returns the lowest-id open store on that shelf, or null when none is open there.
        for (int i = 0; i < this.storeList.Length; i++)
        {
            if (this.storeList[i] != null && this.storeList[i].locate == _locate && this.storeList[i].use > 0)
            {
                return this.storeList[i];
            }
        }
        return null;
    }
    // 새로 열 수 있는 상점이 있는지 검사
    public bool GetGMStoreView(int _locate)
    {
        // Only stores of the current $dlc with a non-empty condition, view 0 and a condition that
        // GMIf accepts are counted. _locate 0 asks about any shelf; e.g. a store on shelf 3 whose
        // condition is "$day>=5" counts for _locate 3 or 0 once $영업일 reaches 5.
        for (int i = 0; i < this.storeList.Length; i++)
        {
            if (this.storeList[i] != null && this.storeList[i].condition != null && this.storeList[i].condition != "" && this.storeList[i].dlc == GetVarInt("$dlc"))
            {
                if (this.storeList[i].locate == _locate && this.storeList[i].view == 0 && GMIf(this.storeList[i].condition))
                {
                    return true;
                }
                if (_locate == 0 && this.storeList[i].view == 0 && GMIf(this.storeList[i].condition))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public void SetGMStoreUnuse(int _locate)
    {
        for (int i = 0; i < this.storeList.Length; i++)
        {
            if (this.storeList[i] != null && this.storeList[i].locate == _locate)
            {
                // use 0 closes every store on the shelf but keeps use_count, so clear counts still
                // see that they were opened.
                this.storeList[i].use = 0;
            }
        }
    }

    // 판촉
    public void SetGMPromotion(int _id, GMPromotion _data)
    {
        // Same reload rule as stores: use, use_count and view survive.
        if (this.promotionList[_id] != null)
        {
            _data.use = this.promotionList[_id].use;
            _data.use_count = this.promotionList[_id].use_count;
            _data.view = this.promotionList[_id].view;
        }
        this.promotionList[_id] = _data;
    }
    public void SetGMPromotionUse(int _id)
    {
        // Records today as the use day and counts one more use; GMIfOne's quest option for
        // $promotion compares this day with a quest's accept day.
        this.promotionList[_id].use = GetVarInt("$영업일");
        this.promotionList[_id].use_count++;
    }
    public void SetGMPromotionUse(int _id, int _use, int _use_count)
    {
        if (this.promotionList[_id] == null)
        {
            return;
        }
        this.promotionList[_id].use = _use;
        this.promotionList[_id].use_count = _use_count;
    }
    public void SetGMPromotionUse(int _id, int _use, int _use_count, int _view)
    {
        if (this.promotionList[_id] == null)
        {
            return;
        }
        this.promotionList[_id].use = _use;
        this.promotionList[_id].use_count = _use_count;
        this.promotionList[_id].view = _view;
    }
    public void SetGMPromotionUnuse(int _id)
    {
        // Resets only the use day; use_count stays, so GetGMPromotionClearCount is unaffected.
        this.promotionList[_id].use = 0;
    }
    public GMPromotion GetGMPromotion(int _id)
    {
        return this.promotionList[_id];
    }
    public int GetGMPromotionCount()
    {
        return this.promotionList.Length;
    }
    public void SetGMPromotionView(int _id)
    {
        this.promotionList[_id].view = 1;
    }
    /// <summary>
    /// As for stores: true when every promotion of the DLC was used at least once, or when the DLC
    /// has none.
    /// </summary>
    public bool GetGMPromotionClearCount(int iDLC)
    {
        int iMax = 0;
        int iData = 0;
        for (int i = 0; i < this.promotionList.Length; i++)
        {
            if (this.promotionList[i] != null)
            {
                if (this.promotionList[i].dlc == iDLC && this.promotionList[i].use_count > 0)
                {
                    iData++;
                }
                if (this.promotionList[i].dlc == iDLC)
                {
                    iMax++;
                }
            }
        }
        if (iMax == iData)
        {
            return true;
        }
        return false;
    }

    // 선물
    public void SetGMPresent(int _id, GMPresent _data)
    {
        // Keeps use and use_count on reload; presents have no view field to keep.
        if (this.presentList[_id] != null)
        {
            _data.use = this.presentList[_id].use;
            _data.use_count = this.presentList[_id].use_count;
        }
        this.presentList[_id] = _data;
    }
    public void SetGMPresentUse(int _id)
    {
        // Giving the same present again on another day moves use to that day and raises use_count,
        // which the option form of $presentnow compares.
        this.presentList[_id].use = GetVarInt("$영업일");
        this.presentList[_id].use_count++;
    }
    public void SetGMPresentUse(int _id, int _use)
    {
        // Sets only the day and leaves use_count.
        if (this.presentList[_id] == null)
        {
            return;
        }
        this.presentList[_id].use = _use;
    }
    public void SetGMPresentUse(int _id, int _use, int _use_count)
    {
        if (this.presentList[_id] == null)
        {
            return;
        }
        this.presentList[_id].use = _use;
        this.presentList[_id].use_count = _use_count;
    }
    /// <summary>
    /// Puts the present back to unused, so it can be given again. use_count is kept.
    /// </summary>
    public void SetGMPresentClear(int _id)
    {
        this.presentList[_id].use = 0;
    }
    public GMPresent GetGMPresent(int _id)
    {
        // An id outside 0..99 gives null, as does an empty slot.
        if (_id < 0 || _id >= this.presentList.Length)
        {
            return null;
        }
        return this.presentList[_id];
    }
    public int GetGMPresentCount()
    {
        return this.presentList.Length;
    }
    // 오늘 해당 종류의 선물을 했는지 검사
    public bool GetGMPresentActive(int _day, int _char)
    {
        // True when any present whose charater equals _char has use equal to _day; passing today's
        // $영업일 tells whether that kind was already given today.
        for (int i = 0; i < this.presentList.Length; i++)
        {
            if (this.presentList[i] != null && this.presentList[i].charater == _char && this.presentList[i].use == _day)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True when every present of the DLC was given at least once. It is also true when the DLC
    /// has none.
    /// </summary>
    public bool GetGMPresentClearCount(int iDLC)
    {
        int iMax = 0;
        int iData = 0;
        for (int i = 0; i < this.presentList.Length; i++)
        {
            if (this.presentList[i] != null)
            {
                if (this.presentList[i].dlc == iDLC && this.presentList[i].use_count > 0)
                {
                    iData++;
                }
                if (this.presentList[i].dlc == iDLC)
                {
                    iMax++;
                }
            }
        }
        if (iMax == iData)
        {
            return true;
        }
        return false;
    }

    // 메시지
    // The read state (clear, line, select) of a stored chat is kept when it is loaded again.
    public void SetGMMsg(int _id, GMMsg _data)
    {
        if (this.msgList[_id] != null)
        {
            _data.clear = this.msgList[_id].clear;
            _data.line = this.msgList[_id].line;
            _data.select = this.msgList[_id].select;
        }
        this.msgList[_id] = _data;
    }
    public void SetGMMsgView(int _id, int _clear, int _line, int _select)
    {
        if (this.msgList[_id] == null)
        {
            return;
        }
        this.msgList[_id].clear = _clear;
        this.msgList[_id].line = _line;
        this.msgList[_id].select = _select;
    }
    public GMMsg GetGMMsg(int _id)
    {
        // Out of range gives null, as does an empty slot.
        if (_id < 0 || _id >= this.msgList.Length)
        {
            return null;
        }
        return this.msgList[_id];
    }
    public int GetGMMsgCount()
    {
        return this.msgList.Length;
    }

    // 퀘스트
    public void SetGMQuest(int _id, GMQuest _data)
    {
        // Keeps the accept and clear days on reload.
        if (this.questList[_id] != null)
        {
            _data.accept = this.questList[_id].accept;
            _data.clear = this.questList[_id].clear;
        }
        this.questList[_id] = _data;
    }
    public void SetGMQuest(int _id, int _accept, int _clear)
    {
        if (this.questList[_id] == null)
        {
            return;
        }
        this.questList[_id].accept = _accept;
        this.questList[_id].clear = _clear;
    }
    public void SetGMQuestAccept(int _id)
    {
        // Stamps today; GMIfOne reads accept for $questaccept and for the quest option of
        // $promotion.
        this.questList[_id].accept = GetVarInt("$영업일");
    }
    public void SetGMQuestClear(int _id)
    {
        this.questList[_id].clear = GetVarInt("$영업일");
    }
    // 해당 VIP의 퀘스트를 완료했는지 검사
    public bool SetGMQuestClearVip(int _vip)
    {
        // Only reads: true when any quest whose vip equals _vip has a nonzero clear day; nothing
        // is changed.
        for (int i = 0; i < this.questList.Length; i++)
        {
            if (this.questList[i] != null && this.questList[i].vip == _vip && this.questList[i].clear > 0)
            {
                return true;
            }
        }
        return false;
    }
    public GMQuest GetGMQuest(int _id)
    {
        // Null for an id out of range or an empty slot.
        if (_id < 0 || _id >= this.questList.Length)
        {
            return null;
        }
        return this.questList[_id];
    }
    public int GetGMQuestCount()
    {
        return this.questList.Length;
    }
    /// <summary>
    /// True when every quest of the DLC was completed. It is also true when the DLC has none.
    /// </summary>
    public bool GetGMQuestClearCount(int iDLC)
    {
        int iMax = 0;
        int iData = 0;
        for (int i = 0; i < this.questList.Length; i++)
        {
            if (this.questList[i] != null)
            {
                if (this.questList[i].dlc == iDLC && this.questList[i].clear > 0)
                {
                    iData++;
                }
                if (this.questList[i].dlc == iDLC)
                {
                    iMax++;
                }
            }
        }
        if (iMax == iData)
        {
            return true;
        }
        return false;
    }

    // 호감도
    public void SetGMLove(int _id, GMLove _data)
    {
        // Plain replace; love records hold no progress to keep.
        this.loveList[_id] = _data;
    }
    public GMLove GetGMLove(int _id)
    {
        if (_id < 0 || _id >= this.loveList.Length)
        {
            return null;
        }
        return this.loveList[_id];
    }
    /// <summary>
    /// Text of the character's record whose level..max range holds the affection. None gives "".
    /// </summary>
    public string GetGMLoveText(int _char, int _love)
    {
        for (int i = 0; i < this.loveList.Length; i++)
        {
            // The first matching record in id order wins when ranges overlap; both ends are
            // inclusive, e.g. level 30 and max 59 match both 30 and 59.
            if (this.loveList[i] != null && this.loveList[i].charater == _char && this.loveList[i].level <= _love && _love <= this.loveList[i].max)
            {
                return this.loveList[i].text;
            }
        }
        return "";
    }

    // VIP
    public void SetGMVip(int _id, GMVip _data)
    {
        this.vipList[_id] = _data;
    }
    public GMVip GetGMVip(int _id)
    {
        if (_id < 0 || _id >= this.vipList.Length)
        {
            return null;
        }
        return this.vipList[_id];
    }
    public string GetGMVipFile(int _id)
    {
        // An id out of range or with no record gives ""; a record with no file gives null.
        GMVip vip = GetGMVip(_id);
        if (vip == null)
        {
            return "";
        }
        return vip.file;
    }

    // 코멘트
    public void SetGMComment(int _id, GMComment _data)
    {
        // Grows the list with null slots up to _id, so ids may arrive in any order; e.g. on an
        // empty list id 3 adds four nulls and then fills slot 3.
        while (this.commentList.Count <= _id)
        {
            this.commentList.Add(null);
        }
        this.commentList[_id] = _data;
    }
    public GMComment GetGMComment(int _id)
    {
        // Null for a negative id, an id past the end, or a padding slot left by SetGMComment.
        if (_id < 0 || _id >= this.commentList.Count)
        {
            return null;
        }
        return this.commentList[_id];
    }
    /// <summary>
    /// A random comment about the store on the customer's shelf. Without one, a random general
    /// comment (store 0) is used, and without those "".
    /// </summary>
    public string GetGMCommentOne(int _store)
    {
        List<GMComment> list = new List<GMComment>();
        for (int i = 0; i < this.commentList.Count; i++)
        {
            if (this.commentList[i] != null && this.commentList[i].store == _store)
            {
                list.Add(this.commentList[i]);
            }
        }
        // The general pass runs only when no comment names this store; called with 0, both passes
        // would collect the same comments.
        if (list.Count == 0)
        {
            for (int i = 0; i < this.commentList.Count; i++)
            {
                if (this.commentList[i] != null && this.commentList[i].store == 0)
                {
                    list.Add(this.commentList[i]);
                }
            }
        }
        if (list.Count == 0)
        {
            return "";
        }
        // Random.Range with ints excludes its max, so every index from 0 to Count-1 has the same
        // chance.
        return list[Random.Range(0, list.Count)].text;
    }

    // 게임 조건문 처리 (# and, | or)
    public bool GMIf(string strCal)
    {
        // Same left-to-right evaluator as CheckIf, but it parses the given text directly, uses '#'
        // for AND, and hands groups and terms to GMIf and GMIfOne. E.g.
        // "$day>=3#($event==5|$store==2)" is true from day 3 on once event 5 is cleared or store 2
        // is open. An empty string gives true, and any stray character false.
        int i, j;
        string strTemp;
        int iMax = strCal.Length;
        int iState = 0;
        int iClose;
        string strCompare;
        bool bResult = true;

        i = 0;
        while (i < iMax)
        {
            strTemp = strCal.Substring(i, 1);
            // 괄호가 나오는 경우
            if (strTemp == "(")
            {
                iClose = 0;
                for (j = i; j < iMax; j++)
                {
                    strTemp = strCal.Substring(j, 1);
                    if (strTemp == "(")
                    {
                        iClose++;
                    }
                    if (strTemp == ")")
                    {
                        iClose--;
                        if (iClose == 0)
                        {
                            break;
                        }
                    }
                }
                strCompare = strCal.Substring(i + 1, j - i - 1);
                if (iState == 0)
                {
                    bResult = GMIf(strCompare);
                }
                if (iState == 1)
                {
                    if (GMIf(strCompare) == true)
                    {
                        if (bResult == true)
                        {
                            bResult = true;
                        }
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                if (iState == 2)
                {
                    if (GMIf(strCompare) == true || bResult == true)
                    {
                        bResult = true;
                    }
                }
                i = j + 1;
            }
            // $가 나오는 경우
            else if (strTemp == "$")
            {
                for (j = i + 1; j < iMax; j++)
                {
                    strTemp = strCal.Substring(j, 1);
                    // A term ends at ')', '|' or '#', so '&' may appear inside it; that lets forms
                    // such as "&gt;" reach GMIfOne intact.
                    if (strTemp == ")" || strTemp == "|" || strTemp == "#")
                    {
                        break;
                    }
                }
                strCompare = strCal.Substring(i, j - i);
                if (iState == 0)
                {
                    bResult = GMIfOne(strCompare);
                }
                if (iState == 1)
                {
                    if (GMIfOne(strCompare) == true && bResult != false)
                    {
                        bResult = true;
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                if (iState == 2)
                {
                    if (GMIfOne(strCompare) == true || bResult == true)
                    {
                        bResult = true;
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                i = j;
            }
            // and
            else if (strTemp == "#")
            {
                iState = 1;
                i++;
            }
            // or
            else if (strTemp == "|")
            {
                iState = 2;
                i++;
            }
            else
            {
                return false;
            }
        }
        return bResult;
    }

    public bool GMIfOne(string strCal)
    {
        int iState;
        string[] _temp;
        if (strCal.IndexOf("==") > -1)
        {
            iState = 0;
            _temp = strCal.Split(new string[] { "==" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("!=") > -1)
        {
            iState = 1;
            _temp = strCal.Split(new string[] { "!=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf(">=") > -1)
        {
            iState = 2;
            _temp = strCal.Split(new string[] { ">=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("=>") > -1)
        {
            iState = 2;
            _temp = strCal.Split(new string[] { "=>" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("<=") > -1)
        {
            iState = 3;
            _temp = strCal.Split(new string[] { "<=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("=<") > -1)
        {
            iState = 3;
            _temp = strCal.Split(new string[] { "=<" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf(">") > -1)
        {
            iState = 4;
            _temp = strCal.Split(new string[] { ">" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("<") > -1)
        {
            iState = 5;
            _temp = strCal.Split(new string[] { "<" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("&gt;=") > -1)
        {
            iState = 2;
            _temp = strCal.Split(new string[] { "&gt;=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("&lt;=") > -1)
        {
            iState = 3;
            _temp = strCal.Split(new string[] { "&lt;=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("=") > -1)
        {
            iState = 0;
            _temp = strCal.Split(new string[] { "=" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("&gt;") > -1)
        {
            iState = 4;
            _temp = strCal.Split(new string[] { "&gt;" }, System.StringSplitOptions.None);
        }
        else if (strCal.IndexOf("&lt;") > -1)
        {
            iState = 5;
            _temp = strCal.Split(new string[] { "&lt;" }, System.StringSplitOptions.None);
        }
        else
        {
            // 없는 연산자
            return false;
        }

        string strLeft = _temp[0];
        string strRight = _temp[1];
        // 왼쪽은 이름_옵션 형태
        string[] _option = strLeft.Split('_');
        // Only the part before the first '_' selects the test; the pieces after it are options
        // read by $promotion and $presentnow.
        strLeft = _option[0];
        // 범위연산이면
        if (strRight.Substring(0, 1) == "@")
        {
            strRight = strRight.Substring(1);
            string[] _range = strRight.Split('~');
            int iRangeMin = 0;
            int iRangeMax = 0;
            int.TryParse(_range[0], out iRangeMin);
            int.TryParse(_range[1], out iRangeMax);
            strRight = Random.Range(iRangeMin, iRangeMax + 1).ToString();
        }
        int i;
        int iCount = 0;
        int iSub = 0;
        int iRight = 0;
        // A right side that is not an integer, such as a variable name, gives iRight 0; this
        // method reads no variable on the right.
        int.TryParse(strRight, out iRight);

        // 진행 상태 검사
        if (strLeft == "$event" && iRight > 0 && iRight < this.eventList.Length && this.eventList[iRight].clear > 0)
        {
            return true;
        }
        // True when event N has no clear day yet.
        if (strLeft == "$eventnot" && iRight > 0 && iRight < this.eventList.Length && this.eventList[iRight].clear == 0)
        {
            return true;
        }
        if (strLeft == "$store" && iRight > 0 && iRight < this.storeList.Length && this.storeList[iRight].use > 0)
        {
            return true;
        }
        if (strLeft == "$promotion" && iRight > 0 && iRight < this.promotionList.Length)
        {
            iSub = 0;
            // "$promotion==3" asks whether promotion 3 is in use; "$promotion_quest_7==3" also
            // needs its use day on or after the day quest 7 was accepted. A form with one option,
            // such as "$promotion_x==3", matches neither branch.
            if (_option.Length == 3)
            {
                int.TryParse(_option[2], out iSub);
            }
            if (_option.Length == 1 && this.promotionList[iRight].use > 0)
            {
                return true;
            }
            if (_option.Length == 3 && this.promotionList[iRight].use > 0 && _option[1] == "quest" && iSub > 0 && this.promotionList[iRight].use >= this.questList[iSub].accept)
            {
                return true;
            }
        }
        if (strLeft == "$present" && iRight > 0 && iRight < this.presentList.Length && this.presentList[iRight].use > 0)
        {
            return true;
        }
        if (strLeft == "$presentnow" && iRight > 0 && iRight < this.presentList.Length)
        {
            if (_option.Length == 1 && this.presentList[iRight].use == GetVarInt("$영업일"))
            {
                return true;
            }
            // "$presentnow_2==4" asks whether present 4 was given today and this was its second
            // giving (use_count 2).
            if (_option.Length == 2)
            {
                int.TryParse(_option[1], out iSub);
                if (this.presentList[iRight].use == GetVarInt("$영업일") && this.presentList[iRight].use_count == iSub)
                {
                    return true;
                }
            }
        }
        if (strLeft == "$presentdlc3all" && iRight > 0 && iRight < this.presentList.Length)
        {
            iCount = 0;
            // Counts DLC 3 presents given at least once across slots 0..99 and needs that exact
            // count; e.g. "$presentdlc3all==6" holds only when exactly six have been given. The
            // right value must lie in 1..99.
            for (i = 0; i < 100; i++)
            {
                if (this.presentList[i] != null && this.presentList[i].use_count > 0 && this.presentList[i].dlc == 3)
                {
                    iCount++;
                }
            }
            if (iCount == iRight)
            {
                return true;
            }
        }
        // True when chat N's select is above 0.
        if (strLeft == "$msg" && iRight > 0 && iRight < this.msgList.Length && this.msgList[iRight].select > 0)
        {
            return true;
        }
        if (strLeft == "$questaccept" && iRight > 0 && iRight < this.questList.Length && this.questList[iRight].accept > 0)
        {
            return true;
        }
        if (strLeft == "$quest" && iRight > 0 && iRight < this.questList.Length && this.questList[iRight].clear > 0)
        {
            return true;
        }
        if (strLeft == "$eventnotnow" && iRight >= 0 && iRight < this.eventList.Length)
        {
            // 0이면 오늘 발생한 이벤트가 하나도 없어야 한다
            if (iRight == 0)
            {
                for (i = 0; i < 200; i++)
                {
                    if (this.eventList[i] != null && this.eventList[i].clear == GetVarInt("$영업일"))
                    {
                        return false;
                    }
                }
                return true;
            }
            // For N above 0, true when event N was not cleared today, whether it was never cleared
            // or cleared on another day.
            if (this.eventList[iRight].clear != GetVarInt("$영업일"))
            {
                return true;
            }
        }

        // 변수 비교
        int iLeft = -9999;
        // English keys map to the Korean-named variables; an unlisted key leaves iLeft at -9999,
        // meaning no variable, so the term is false. The set differs from GMFuncOne's:
        // $costomerall, $week and $dlc can be tested here but are not written there.
        switch (strLeft)
        {
            case "$day": iLeft = GetVarInt("$영업일"); break;
            case "$money": iLeft = GetVarInt("$소지금"); break;
            case "$salary": iLeft = GetVarInt("$시급"); break;
            case "$cash": iLeft = GetVarInt("$편의점자금"); break;
            case "$costomer": iLeft = GetVarInt("$손님수"); break;
            case "$costomerall": iLeft = GetVarInt("$전주손님"); break;
            case "$wallet": iLeft = GetVarInt("$손님지갑"); break;
            case "$love1": iLeft = GetVarInt("$편수희호감도"); break;
            case "$love2": iLeft = GetVarInt("$아델라호감도"); break;
            case "$love3": iLeft = GetVarInt("$방예나호감도"); break;
            case "$fan": iLeft = GetVarInt("$팬클럽등급"); break;
            case "$fanmember": iLeft = GetVarInt("$팬클럽멤버"); break;
            case "$faninc": iLeft = GetVarInt("$팬클럽증가율"); break;
            case "$fanbonus": iLeft = GetVarInt("$팬클럽보너스"); break;
            case "$sqpoint": iLeft = GetVarInt("$포인트"); break;
            case "$sqgrade": iLeft = GetVarInt("$포인트등급"); break;
            case "$week": iLeft = GetVarInt("$전주매출"); break;
            case "$dlc": iLeft = GetVarInt("$dlc"); break;
        }
        if (iLeft != -9999)
        {
            // E.g. "$money>=50000" with $소지금 at 60,000 reaches state 2 and returns true.
            if (iState == 0 && iLeft == iRight)
            {
                return true;
            }
            if (iState == 1 && iLeft != iRight)
            {
                return true;
            }
            if (iState == 2 && iLeft >= iRight)
            {
                return true;
            }
            if (iState == 3 && iLeft <= iRight)
            {
                return true;
            }
            if (iState == 4 && iLeft > iRight)
            {
                return true;
            }
            if (iState == 5 && iLeft < iRight)
            {
                return true;
            }
        }
        return false;
    }

    // 게임 함수 처리, 결과 메시지를 돌려준다
    public string GMFunc(string strData)
    {
        // Runs each ';' piece through GMFuncOne in order and joins their result lines, so
        // "$money+5000;$love1+3" changes both values and returns two lines; pieces with no
        // operator add nothing.
        if (strData == "" || strData == null)
        {
            return "";
        }
        string strResult = "";
        string[] _temp = strData.Split(';');
        for (int i = 0; i < _temp.Length; i++)
        {
            strResult += GMFuncOne(_temp[i]);
        }
        return strResult;
    }

    public string GMFuncOne(string strCal)
    {
        int iState;
        string[] _temp;
        // Same operator rule as SubFunc: the first of = + - * / % found when tested in that order,
        // then a split on that character. Only the fixed English keys below are read or written,
        // so "$money+$wallet" adds the current $손님지갑 to $소지금, and "$money+-500" subtracts 500.
        if (strCal.IndexOf("=") > -1)
        {
            iState = 0;
            _temp = strCal.Split('=');
        }
        else if (strCal.IndexOf("+") > -1)
        {
            iState = 1;
            _temp = strCal.Split('+');
        }
        else if (strCal.IndexOf("-") > -1)
        {
            iState = 2;
            _temp = strCal.Split('-');
        }
        else if (strCal.IndexOf("*") > -1)
        {
            iState = 3;
            _temp = strCal.Split('*');
        }
        else if (strCal.IndexOf("/") > -1)
        {
            iState = 4;
            _temp = strCal.Split('/');
        }
        else if (strCal.IndexOf("%") > -1)
        {
            iState = 5;
            _temp = strCal.Split('%');
        }
        else
        {
            return "";
        }

        string strLeft = _temp[0];
        string strRight = _temp[1];
        // 범위연산이면
        if (strRight.Substring(0, 1) == "@")
        {
            strRight = strRight.Substring(1);
            string[] _range = strRight.Split('~');
            int iRangeMin = 0;
            int iRangeMax = 1;
            int.TryParse(_range[0], out iRangeMin);
            int.TryParse(_range[1], out iRangeMax);
            strRight = Random.Range(iRangeMin, iRangeMax + 1).ToString();
        }
        int iLeft = 0;
        int iRight = 0;
        // iLeft starts from the left text parsed as a number (0 for a key) and is replaced by the
        // variable's value when the key is known; an unknown key computes on 0 and then writes
        // nothing.
        int.TryParse(_temp[0], out iLeft);
        int.TryParse(strRight, out iRight);

        // 오른쪽 변수값
        string strRightVar = null;
        // A right side naming a known key uses that variable's value; any other text keeps its
        // parsed number, or 0.
        switch (strRight)
        {
            case "$day": strRightVar = "$영업일"; break;
            case "$money": strRightVar = "$소지금"; break;
            case "$salary": strRightVar = "$시급"; break;
            case "$cash": strRightVar = "$편의점자금"; break;
            case "$costomer": strRightVar = "$손님수"; break;
            case "$wallet": strRightVar = "$손님지갑"; break;
            case "$love1": strRightVar = "$편수희호감도"; break;
            case "$love2": strRightVar = "$아델라호감도"; break;
            case "$love3": strRightVar = "$방예나호감도"; break;
            case "$fan": strRightVar = "$팬클럽등급"; break;
            case "$fanmember": strRightVar = "$팬클럽멤버"; break;
            case "$faninc": strRightVar = "$팬클럽증가율"; break;
            case "$fanbonus": strRightVar = "$팬클럽보너스"; break;
            case "$sqpoint": strRightVar = "$포인트"; break;
            case "$sqgrade": strRightVar = "$포인트등급"; break;
        }
        if (strRightVar != null)
        {
            iRight = GetVarInt(strRightVar);
        }

        // 왼쪽 변수값
        string strLeftVar = null;
        switch (strLeft)
        {
            case "$day": strLeftVar = "$영업일"; break;
            case "$money": strLeftVar = "$소지금"; break;
            case "$salary": strLeftVar = "$시급"; break;
            case "$cash": strLeftVar = "$편의점자금"; break;
            case "$costomer": strLeftVar = "$손님수"; break;
            case "$wallet": strLeftVar = "$손님지갑"; break;
            case "$love1": strLeftVar = "$편수희호감도"; break;
            case "$love2": strLeftVar = "$아델라호감도"; break;
            case "$love3": strLeftVar = "$방예나호감도"; break;
            case "$fan": strLeftVar = "$팬클럽등급"; break;
            case "$fanmember": strLeftVar = "$팬클럽멤버"; break;
            case "$faninc": strLeftVar = "$팬클럽증가율"; break;
            case "$fanbonus": strLeftVar = "$팬클럽보너스"; break;
            case "$sqpoint": strLeftVar = "$포인트"; break;
            case "$sqgrade": strLeftVar = "$포인트등급"; break;
        }
        if (strLeftVar != null)
        {
            iLeft = GetVarInt(strLeftVar);
        }

        // 진행 상태 설정
        if (iState == 0 && strLeft == "$event" && iRight > 0 && iRight < this.eventList.Length)
        {
            // "$event=5", "$store=5" and "$promotion=5" stamp today's $영업일 on record 5; these keys
            // are not in the variable map, so nothing else changes. A record must exist at that
            // id, which must lie in 1..199.
            this.eventList[iRight].clear = GetVarInt("$영업일");
        }
        if (iState == 0 && strLeft == "$store" && iRight > 0 && iRight < this.storeList.Length)
        {
            this.storeList[iRight].use = GetVarInt("$영업일");
        }
        if (iState == 0 && strLeft == "$promotion" && iRight > 0 && iRight < this.promotionList.Length)
        {
            this.promotionList[iRight].use = GetVarInt("$영업일");
        }

        // 연산
        if (iState == 0)
        {
            // Integer arithmetic as in SubFunc, except that affection values are not clamped to
            // 100 on this path.
            iLeft = iRight;
        }
        if (iState == 1)
        {
            iLeft += iRight;
        }
        if (iState == 2)
        {
            iLeft -= iRight;
        }
        if (iState == 3)
        {
            iLeft *= iRight;
        }
        if (iState == 4)
        {
            iLeft /= iRight;
        }
        if (iState == 5)
        {
            iLeft %= iRight;
        }
        if (strLeftVar != null)
        {
            // SetVar(int) keeps each variable's stored type; a missing one is created as int.
            SetVar(strLeftVar, iLeft);
        }

        // 결과 메시지
        if (strLeft == "$money" && iState == 1 && iRight > 0)
        {
            // Result lines exist only for + and - with a positive amount on the money, salary,
            // cash, customer, wallet and affection keys, and they show the amount applied, not the
            // new total. E.g. "$cash-20000" returns the cash-expense line with 20000, and
            // "$money=0" returns "".
            return "내 계좌 [ " + iRight.ToString() + "] 원 입금\n";
        }
        if (strLeft == "$money" && iState == 2 && iRight > 0)
        {
            return "내 계좌 [ " + iRight.ToString() + "] 원 지출\n";
        }
        if (strLeft == "$salary" && iState == 1 && iRight > 0)
        {
            return "시급이 [ " + iRight.ToString() + "% ] 올랐습니다.\n";
        }
        if (strLeft == "$salary" && iState == 2 && iRight > 0)
        {
            return "시급이 [ " + iRight.ToString() + "% ] 내려갔습니다.\n";
        }
        if (strLeft == "$cash" && iState == 1 && iRight > 0)
        {
            return "편의점 계좌 [ " + iRight.ToString() + " ] 원 수입\n";
        }
        if (strLeft == "$cash" && iState == 2 && iRight > 0)
        {
            return "편의점 계좌 [ " + iRight.ToString() + " ] 원 지출\n";
        }
        if (strLeft == "$costomer" && iState == 1 && iRight > 0)
        {
            return "손님수가 일시적으로 [ " + iRight.ToString() + " ] 명 증가\n";
        }
        if (strLeft == "$costomer" && iState == 2 && iRight > 0)
        {
            return "손님수가 일시적으로 [ " + iRight.ToString() + " ] 명 하락\n";
        }
        if (strLeft == "$wallet" && iState == 1 && iRight > 0)
        {
            return "손님 1인당 소비액이 [ " + iRight.ToString() + " ] 원 증가\n";
        }
        if (strLeft == "$wallet" && iState == 2 && iRight > 0)
        {
            return "손님 1인당 소비액이 [ " + iRight.ToString() + " ] 원 하락\n";
        }
        if (strLeft == "$love1" && iState == 1 && iRight > 0)
        {
            return "편수희 호감도가 [ " + iRight.ToString() + " ] 증가\n";
        }
        if (strLeft == "$love1" && iState == 2 && iRight > 0)
        {
            return "편수희 호감도가 [ " + iRight.ToString() + " ] 하락\n";
        }
        if (strLeft == "$love2" && iState == 1 && iRight > 0)
        {
            return "아델라 호감도가 [ " + iRight.ToString() + " ] 증가\n";
        }
        if (strLeft == "$love2" && iState == 2 && iRight > 0)
        {
            return "아델라 호감도가 [ " + iRight.ToString() + " ] 하락\n";
        }
        if (strLeft == "$love3" && iState == 1 && iRight > 0)
        {
            return "방예나 호감도가 [ " + iRight.ToString() + " ] 증가\n";
        }
        if (strLeft == "$love3" && iState == 2 && iRight > 0)
        {
            return "방예나 호감도가 [ " + iRight.ToString() + " ] 하락\n";
        }
        // Every other statement, assignments and progress setters included, returns an empty
        // string.
        return "";
    }

    public struct GMEvent_Unused_Placeholder_DoNotUse { }
}

// 변수 형 (콘솔의 var 명령)
public enum TSE_VAR_TYPE
{
    INT = 0
}
