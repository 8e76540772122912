/*
 * Fills a panel that shows another player's awakening (transform) cards, their merged attribute
 * bonuses, and the transform skill those cards unlock for the player's career. ComponentStart
 * hands the card list to InitAwakeCards. It lists each card that exists in the TransformCard
 * table, sums their CardWeight and merges their attributes, then calls InitCardProp and
 * SetAwakeInfo. SetAwakeInfo picks a transform entry by total weight and fills the AwakeInfo
 * property rows and skill icon. Every list is built the same way: fill the labels or icon on a
 * "Clone" template child, copy it with NGUITools.AddChild, offset the copy by a fixed step, and
 * hide the template afterwards.
 */
using Locale;
using System.Collections.Generic;
using Fashion;
using UnityEngine;

public class RPAwake : UIScene
{
    /// <summary>
    /// Does nothing when the panel is inactive or awakeInfos is null, so the card, property and
    /// skill lists keep whatever they held before.
    /// </summary>
    public void ComponentStart(bool isActive, List<Network.Messages.LookWakeInfo> awakeInfos, int career)
    {
        if (isActive)
        {
            if (awakeInfos != null)
            {
                InitAwakeCards(awakeInfos, career);
                return; 
            }
        }
    }

    //变身卡信息
    void InitAwakeCards(List<Network.Messages.LookWakeInfo> awakeInfos, int career)
    {
        // Bonuses merged across all cards, filled by AddPropsDefine and shown later by
        // InitCardProp.
        List<CurPropsDefine> props = new List<CurPropsDefine>();
        float cardWeight = 0;
        GameObject list = transform.FindChild("CardsInfo/List").gameObject;
        GameObject cloneObj = list.transform.FindChild("Clone").gameObject;
        UILabel nameLab = cloneObj.transform.FindChild("Label").GetComponent<UILabel>();
        UILabel indexLab = cloneObj.transform.FindChild("Value").GetComponent<UILabel>();
        // The template is switched on while copies are made, so the copies start active; it is
        // hidden again once the loop ends.
        cloneObj.SetActive(true);


        // Sorts the caller's list in place by ascending card id, so cards are listed by id rather
        // than by arrival order.
        awakeInfos.Sort((Network.Messages.LookWakeInfo a, Network.Messages.LookWakeInfo b) =>
        {
            return a.m_cardID - b.m_cardID;
        });

        int cardIndex = 0;
        for (int i = 0; i < awakeInfos.Count; i++)
        {
            // Cards are looked up by both id and level; a pair missing from the table is skipped
            // entirely, adding no row, weight or bonus.
            var info = Database.TransformCard.GetByIdAndLevel(awakeInfos[i].m_cardID, awakeInfos[i].m_level);
            if (info != null)
            {
                // Labels are written on the template before copying, so each copy carries this
                // card's name and level.
                nameLab.text = info.Name;
                indexLab.text = "Lv:" + info.Level;
                GameObject newObj = NGUITools.AddChild(list, cloneObj);
                // cardIndex counts only cards that were found, so skipped cards leave no gap: the
                // third found card sits at y = -80.
                newObj.transform.localPosition = new Vector3(0, 0 - 40 * cardIndex);
                cardIndex += 1;
                cardWeight += info.CardWeight;
                AddPropsDefine(props, info);
            }
        }
        cloneObj.SetActive(false);
        list.GetComponent<UIScrollView>().ResetPosition();
        InitCardProp(props);
        SetAwakeInfo(cardWeight, career);
    }

    /// <summary>
    /// A merged bonus row: key, value and calcType come from PropsDefine, and desc, disPlay and
    /// sortId are copied from the BattlePropInfo entry of the same id.
    /// </summary>
    class CurPropsDefine : PropsDefine
    {
        public int disPlay;
        public int sortId;
        public string desc = string.Empty;

        public CurPropsDefine(string desc, int disPlay,int sortId, int key, float value, bool calcType)
        {
            this.desc = desc;
            this.disPlay = disPlay;
            this.sortId = sortId;
            this.key = key;
            this.value = value;
            this.calcType = calcType;
        }
    }


    /// <summary>
    /// Adds one card's attributes into props. An attribute is merged into an existing entry only
    /// when both id and calcType match, so the same id with a different calcType stays a separate
    /// row. For example, two cards each giving id 5 with value 10 and the same calcType yield one
    /// entry of 20. An id with no BattlePropInfo entry is dropped.
    /// </summary>
    void AddPropsDefine(List<CurPropsDefine> props, Database.TransformCard cardInfo)
    {
        if (cardInfo.AddAttribute != null)
        {
            for (int i = 0; i < cardInfo.AddAttribute.Length; i++)
            {
                bool isExit = false;
                for (int j = 0; j < props.Count; j++)
                {
                    if (cardInfo.AddAttribute[i].id == props[j].key && cardInfo.AddAttribute[i].calcType == props[j].calcType)
                    {
                        props[j].value += cardInfo.AddAttribute[i].value;
                        isExit = true;
                        break;
                    }
                }
                if (!isExit)
                {
                    var info = Database.BattlePropInfo.Get(cardInfo.AddAttribute[i].id);
                    if (info != null)
                    {
                        props.Add(new CurPropsDefine(info.desc, info.display, info.sequence, cardInfo.AddAttribute[i].id, cardInfo.AddAttribute[i].value, cardInfo.AddAttribute[i].calcType));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the merged bonuses ordered by the sequence value from BattlePropInfo; every entry gets
    /// a row, so row i sits at y = -40 * i.
    /// </summary>
    void InitCardProp(List<CurPropsDefine> props)
    {
        GameObject list = transform.FindChild("Property/List").gameObject;
        GameObject cloneObj = list.transform.FindChild("Clone").gameObject;
        UILabel nameLab = cloneObj.transform.FindChild("Label").GetComponent<UILabel>();
        UILabel valueLab = cloneObj.transform.FindChild("Value").GetComponent<UILabel>();

        props.Sort((CurPropsDefine a, CurPropsDefine b) =>
        {
            return a.sortId - b.sortId;
        });
        cloneObj.SetActive(true);
        for (int i = 0; i < props.Count; i++)
        {
            nameLab.text = props[i].desc;
            valueLab.text = UIData.GetAttributrInfo(props[i].disPlay, props[i].value, props[i].calcType);
            GameObject newObj = NGUITools.AddChild(list, cloneObj);
            newObj.transform.localPosition = new Vector3(0, 0 - 40 * i);
        }
        cloneObj.SetActive(false);
    }

    void SetAwakeInfo(float cardWeidht,int career)
    {
        // Holds at most one skill id, for the transform entry chosen by weight and this career.
        List<int> skillIds = new List<int>();

        var transformInfo = TransformManager.GetSkillByWeight(cardWeidht);
        if (transformInfo!=null)
        {
            var skillInfo = TransformManager.GetSkillInfoIdByCarrer(transformInfo, career);
            if (skillInfo != null)
            {
                skillIds.Add(skillInfo.transformGetId);
            }
            InitAwakeAllInfo(transformInfo, career);
        }

        // Runs even when no transform entry matched; an empty list then shows no skill icons.
        InitAwakeSkill(skillIds);

    }

    /// <summary>
    /// Fills AwakeInfo/PropList: first up to two career base rows, then the transform entry's own
    /// properties sorted by sequence. A single index is shared so all rows stack without gaps.
    /// baseInfo may be null here and is still passed to GetPropertyValue.
    /// </summary>
    void InitAwakeAllInfo(Database.TransformNewSkill transformInfo, int career)
    {
        List<CurPropsDefine> props = new List<CurPropsDefine>();
        //加属性
        var transformPros = transformInfo.props;
        if (transformPros != null)
        {
            for (int k = 0; k < transformPros.Length; k++)
            {
                var desInfo = Database.BattlePropInfo.Get(transformPros[k].id);
                if (desInfo != null)
                {
                    props.Add(new CurPropsDefine(desInfo.desc, desInfo.display, desInfo.sequence, transformPros[k].id, transformPros[k].value, transformPros[k].calcType));
                }
            }
        }


        GameObject list = transform.FindChild("AwakeInfo/PropList").gameObject;
        GameObject cloneObj = list.transform.FindChild("Clone").gameObject;
        UILabel nameLab = cloneObj.transform.FindChild("Label").GetComponent<UILabel>();
        UILabel valueLab = cloneObj.transform.FindChild("Value").GetComponent<UILabel>();
        cloneObj.SetActive(true);



        int index = 0;
        props.Sort((CurPropsDefine a, CurPropsDefine b) =>
        {
            return a.sortId - b.sortId;
        });

        
        var baseInfo = TransformManager.GetBaseInfoByCareer(transformInfo, career);

        if (baseInfo != null)
        {
            // Base rows come before the sorted property rows. If properValue1 is 0 and
            // properValue2 is not, the base row lands at y = 0 and the first property row at y =
            // -40.
            InitAwakeBaseInfo(baseInfo.properKey1, nameLab, valueLab, baseInfo.properValue1,false,list,cloneObj,ref index);
            InitAwakeBaseInfo(baseInfo.properKey2, nameLab, valueLab, baseInfo.properValue2,false,list,cloneObj,ref index);
        }




        for (int i = 0; i < props.Count; i++)
        {
            nameLab.text = props[i].desc;
            valueLab.text = TransformManager.GetPropertyValue(props[i].key, props[i].value, props[i].disPlay, props[i].calcType,baseInfo);
            GameObject newObj = NGUITools.AddChild(list, cloneObj);
            newObj.transform.localPosition = new Vector3(0, 0 - 40 * index);
            index += 1;
        }
        cloneObj.SetActive(false);
        list.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Adds one row and advances index only when value is non-zero and the property id exists in
    /// BattlePropInfo. Otherwise index is left unchanged, so the next row takes its place.
    /// </summary>
    void InitAwakeBaseInfo(int batId,UILabel nameLab,UILabel valueLab,float value,bool calcType, GameObject parent,GameObject cloneObj, ref int index)
    {
        if (value == 0)
        {
            return;
        }
        var info = Database.BattlePropInfo.Get(batId);
        if (info != null)
        {
            nameLab.text = info.desc;
            valueLab.text = UIData.GetAttributrInfo(info.display, value, calcType);
            GameObject newObj = NGUITools.AddChild(parent, cloneObj);
            newObj.transform.localPosition = new Vector3(0, 0 - 40 * index);
            index += 1;
        }
    }

    /// <summary>
    /// Icons are laid out leftward, 80 units apart, as the first icon at x = 0 and the second at x
    /// = -80.
    /// </summary>
    void InitAwakeSkill(List<int> skillIds)
    {
        GameObject list = transform.FindChild("AwakeInfo/Skill").gameObject;
        GameObject cloneObj = list.transform.FindChild("Clone").gameObject;
        UISprite cloneIcon = cloneObj.GetComponent<UISprite>();
        cloneObj.SetActive(true);
        int index = 0;
        skillIds.Sort((int a, int b) =>
        {
            return a - b;
        });
        for (int i = 0; i < skillIds.Count; i++)
        {
            var info = Database.Skill.Get(skillIds[i]);
            if (info != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, cloneIcon, info.SkillIcon.ToString());
                GameObject newObj = NGUITools.AddChild(list, cloneObj);
                newObj.transform.localPosition = new Vector3(0 - 80 * index, 0, 0);
                UIEventListener listener = UIEventListener.Get(newObj);
                // The skill id is stored on the listener; the click handler reads it back from the
                // clicked object and casts it to int.
                listener.parameter = skillIds[i];
                listener.onClick = (GameObject _go) =>
                {
                    var listener2 = _go.GetComponent<UIEventListener>();
                    if (listener2 != null)
                    {
                        // newObj is declared inside the loop, so each closure refers to its own
                        // icon.
                        SkillDetailPanel.Open((int)listener2.parameter, Locale.TextManager.GetText_S(TextDef.common_owned), newObj);
                    }
                };


                index += 1;
            }
        }
        cloneObj.SetActive(false);
        return;
    }
}
