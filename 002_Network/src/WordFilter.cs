/*
 * Masks blocked words in text by replacing their characters with '*'. Build reads word lists from
 * Lua data files into two character trees, one for game text and chat and one for role names, and
 * sets __is_init only after both are built. Until then, or if building throws, ReplaceKeyWords
 * returns its input unchanged. Matching walks a tree from each start position, comparing capitals
 * A to Z of the text as lower case, and masks the longest blocked word found there.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 文字过滤<br/>
/// 过滤某些关键词
/// </summary>
public class WordFilter
{
    public static readonly string KGameOffStringFile = Common.FileUtils.DataBaseFile_DB_ROOT + @"/offstringingame.lua";
    
    /// <summary>
    /// Both path constants name the same file, so both trees get the same word list.
    /// </summary>
    public static readonly string KLoginOffStringFile = Common.FileUtils.DataBaseFile_DB_ROOT + @"/offstringingame.lua";

    public static bool __is_init = false;
    //游戏中非法字符表
    public static WordNode m_rootBlockInGameNode = new WordNode(' ', 0);

    //名称非法字符表
    public static WordNode m_rootBlockInNameNode = new WordNode(' ', 0);

    /// <summary>
    /// 'A' - 'a' is -32, so subtracting it adds 32 and maps 'A'..'Z' onto 'a'..'z'.
    /// </summary>
    static int AInterval = 'A' - 'a';

    public static void Build()
    {
        try
        {
            BuildTreeOfBlockInGame();
            BuildTreeOfBlockInName();

            __is_init = true;
        }
        catch (Exception e)
        {
            string log = StackTraceUtility.ExtractStringFromException(e);

            CrashReporter.Report(LogType.Exception, log);

            Common.ULogFile.sharedInstance.Log("Init word filter failed." + log);
        }
    }

    public static void BuildAsync()
    {
        System.Threading.Thread thread = new System.Threading.Thread(Build);

        thread.Start();
    }


    protected static List<string> GetStrings(string file)
    {
        List<string> offStrings = new List<string>();
        try
        {
            FileStream fileStream = File.Open(file, FileMode.Open, FileAccess.Read);
            if (fileStream != null)
            {
                string buf = string.Empty;
                StreamReader str = new StreamReader(fileStream);
                while (!str.EndOfStream)
                {
                    buf = str.ReadLine();
                    // From each line holding the marker, the text between the first two double
                    // quotes is taken, so offstring = "abc", yields abc; a line with no closing
                    // quote is skipped.
                    if (buf.Contains("offstring"))
                    {
                        int openQuote = buf.IndexOf('\"');
                        int closeQuote = openQuote >= 0 ? buf.IndexOf('\"', openQuote + 1) : -1;
                        if (openQuote >= 0 && closeQuote > openQuote)
                        {
                            offStrings.Add(buf.Substring(openQuote + 1, closeQuote - openQuote - 1));
                        }
                    }
                }
                str.Close();
                fileStream.Close();
            }
        }
        catch (Exception e)
        {
            // On a failure such as a missing file, the words read before it are still returned.
            string log = StackTraceUtility.ExtractStringFromException(e);

            CrashReporter.Report(LogType.Exception, log);

            Common.ULogFile.sharedInstance.Log("Init word filter failed." + log);
        }
        return offStrings;
    }

    //构建游戏中敏感词树
    protected static void BuildTreeOfBlockInGame()
    {
        List<string> offStrings = GetStrings(KGameOffStringFile);
        for (var i = 0; i < offStrings.Count; i++)
        {
            AddWordToTree(m_rootBlockInGameNode, offStrings[i]);
        }
    }

    //构建名称敏感词树
    protected static void BuildTreeOfBlockInName()
    {
        List<string> offStrings = GetStrings(KLoginOffStringFile);
        for (var i = 0; i < offStrings.Count; i++)
        {
            AddWordToTree(m_rootBlockInNameNode, offStrings[i]);
        }
    }

    //把一个新词添加到敏感词表根节点
    protected static void AddWordToRoot(WordNode rootNode, string word)
    {
        // Starts a new branch under the root with levels 1 to the word length and marks its last
        // node as a word end; the node read back from the end of each list is the one just added.
        WordNode node = new WordNode(word[0], 1);
        rootNode.m_nextNodes.Add(node);
        node = rootNode.m_nextNodes[rootNode.m_nextNodes.Count - 1];
        for (var i = 1; i < word.Length; i++)
        {
            WordNode tempNode = new WordNode(word[i], i + 1);
            node.m_nextNodes.Add(tempNode);
            node = node.m_nextNodes[node.m_nextNodes.Count - 1];
        }
        node.isWordEnd = true;
    }

    //把一个新词添加到指定树节点
    protected static void AddWordToNode(WordNode node, string word)
    {
        // Appends the rest of the word as one new chain below node, continuing its levels so each
        // level stays the count of characters from the root; an empty rest only marks node itself
        // as a word end.
        int currentNodeLevel = node.level + 1;
        for (var i = 0; i < word.Length; i++)
        {
            WordNode tempNode = new WordNode(word[i], currentNodeLevel + i);
            node.m_nextNodes.Add(tempNode);
            node = node.m_nextNodes[node.m_nextNodes.Count - 1];
        }
        node.isWordEnd = true;
    }

    //查找单词在敏感词树中匹配到的末端节点
    protected static WordNode FindEndofNode(WordNode node, string word, int wordIndex)
    {
        // Returns the deepest node on a path from node that spells a prefix of word from
        // wordIndex, or null if the first character differs or the word is used up. With a branch
        // c-a-t, "cap" and "ca" both return the a node at level 2, and "CAT" returns t at level 3.
        // Children are tried in list order and the first match wins.
        if (wordIndex == word.Length)
        {
            return null;
        }

        char w = word[wordIndex];
        if (w >= 'A' && w <= 'Z')
        {
            w = (char)(w - AInterval);
        }

        if (node.character != w)
        {
            return null;
        }

        bool isLat = false;

        if (node.character == w)
        {
            isLat = true;
        }

        WordNode resultNode = null;
        for (var i = 0; i < node.m_nextNodes.Count; i++)
        {
            resultNode = FindEndofNode(node.m_nextNodes[i], word, wordIndex + 1);
            if (resultNode != null)
            {
                isLat = false;
                break;
            }
        }

        if (isLat)
        {
            return node;
        }
        else
        {
            return resultNode;
        }
    }

    //检查当前单词节点是否持是树节点后面单词
    protected static void AddWordToTree(WordNode rootNode, string word)
    {
        if (string.IsNullOrEmpty(word))
        {
            return;
        }

        bool isHaveSentence = false;

        //检测已有词组中，是否前置内容已经存在树根节点
        for (var i = 0; i < rootNode.m_nextNodes.Count; i++)
        {
            // A match means a prefix of word is already in the tree, so only the rest is added
            // below the deepest matched node; adding "ca" after "cat" leaves nothing to add and
            // just marks the a node as a word end.
            WordNode aimNode = FindEndofNode(rootNode.m_nextNodes[i], word, 0);
            if (aimNode != null)
            {
                AddWordToNode(aimNode, word.Substring(aimNode.level));
                isHaveSentence = true;
            }
        }

        if (!isHaveSentence)
        {
            AddWordToRoot(rootNode, word);
        }
    }

    /// <summary>
    /// 过滤敏感词语
    /// </summary>
    /// <param name="str">需要过滤的语句</param>
    /// <returns>已经过滤好的语句</returns>
    protected static string ReplaceKeyWords(string str, WordNode root)
    {
        if (root == null)
        {
            return str;
        }

        char[] chars = str.ToCharArray();     //很关键必须要用到这个

        int index = 0;
        int tempIndex = 0;
        // index is where the current attempt starts, tempIndex the end of the substring under
        // test, and maxMatch the end of the longest blocked word found from index.
        int maxMatch = 0;

        WordNode sentenceNode = null;
        string matchWords = string.Empty;

        while (index < str.Length)
        {
            sentenceNode = null;
            matchWords = string.Empty;

            do
            {
                if (tempIndex + 1 > str.Length)
                {
                    break;
                }

                matchWords = str.Substring(index, tempIndex - index + 1);  //得到当前匹配的新词

                //查找匹配词组，该词组是否属于树状敏感词表
                for (var i = 0; i < root.m_nextNodes.Count; i++)
                {
                    sentenceNode = FindEndofNode(root.m_nextNodes[i], matchWords, 0);
                    if (sentenceNode != null)
                    {
                        break;
                    }
                }

                // The substring stays on a tree path only while the deepest matched node covers
                // all of it; the loop then tries one more character and stops at the first that
                // leaves the tree or at the end of str.
                if (sentenceNode != null && sentenceNode.level == matchWords.Length)
                {
                    if (sentenceNode.isWordEnd)     //当前词组是敏感词，则进行屏蔽处理
                    {
                        maxMatch = tempIndex;
                    }
                    tempIndex = tempIndex + 1;
                }
            } while (sentenceNode != null && sentenceNode.level == matchWords.Length);  //知道当前词组不是敏感词，进行下个词组检测

            // For the word "bad" and input "xBADy": at index 1, "B", "BA" and "BAD" stay on the
            // path and "BAD" ends a word, so maxMatch becomes 3; "BADy" leaves it, characters 1 to
            // 3 are masked to give "x***y" and scanning resumes at 4.
            if (index != maxMatch)
            {
                for (var i = index; i < maxMatch + 1; i++)
                {
                    chars[i] = '*';
                }
                index = maxMatch + 1;
                maxMatch = index;
                tempIndex = index;
            }
            else
            {
                // No blocked word of two or more characters starts at index here; sentenceNode
                // still holds the deepest node of the last attempt, so a one-character blocked
                // word is masked.
                if (sentenceNode != null && sentenceNode.isWordEnd)
                {
                    chars[index] = '*';
                }
                index = index + 1;
                maxMatch = index;
                tempIndex = index;
            }
        }

        string newStr = new String(chars);

        return newStr;
    }

    public static string ReplaceKeyWords(string str, TFilterType ft = TFilterType.GameString)
    {
        if (!__is_init)
            return str;


        WordNode rootNode = null;

        // Any other filter type leaves rootNode null, and the overload above then returns str
        // unchanged.
        switch (ft)
        {
            case TFilterType.GameString:
            case TFilterType.Chat:
                rootNode = m_rootBlockInGameNode;
                break;
            case TFilterType.RoleName:
                rootNode = m_rootBlockInNameNode;
                break;
            default:
                break;
        }

        return ReplaceKeyWords(str, rootNode);
    }

    public static bool IsContainsSensitiveWord(string orgStr)
    {
        // Uses the default GameString tree and reports a hit when any character was masked, so
        // before Build finishes it returns false.
        var newStr = ReplaceKeyWords(orgStr);
        return (newStr == orgStr) ? false : true;
    }
}

internal class BreakInfo
{
    public char ch = '\0';

    public bool isNotBeginningChar = false;
    public bool isNotEndingChar = false;

    public BreakInfo(char ch, bool isNotBeginningChar, bool isNotEndingChar)
    {
        this.ch = ch;
        this.isNotBeginningChar = isNotBeginningChar;
        this.isNotEndingChar = isNotEndingChar;
    }
}
