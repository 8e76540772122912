/*
 * Node of a character tree: it holds one character, its depth, its child nodes, and whether a word
 * may end here.
 */
using System.Collections.Generic;

public class WordNode {
    public int level;// 标示层数
    public char character;// 代表字符
    public List<WordNode> m_nextNodes = new List<WordNode>();

    public bool isWordEnd;// 如果为true,则标示这个字符可以是一个单词的结尾。

    public WordNode(char ch, int level) {
        this.character = ch;
        this.level = level;
    }
}
