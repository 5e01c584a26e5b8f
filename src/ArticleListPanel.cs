/*
 * Builds a list panel of articles. Initialize stores the list and the close callback, runs the
 * base setup and creates one cell per article, then adds the title parts, the no-cell text and an
 * optional message. Each cell is given this panel and its article.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArticleListPanel : AbstractListPanel {
  public UILabel MessageLabel;

  protected List<ArticleData> articleList;

  public void Initialize(List<ArticleData> articles, string title = null, string message = null, AbstractPanel.CloseDelegate closeDelegate = null) {
    articleList = articles;
    this.closeDelegate = closeDelegate;

    initialize();
    createCellList();

    addCommonParts(title, true, true);
    setNoCellLabelText(SystemText.ListNoCell.GetText());

    if (MessageLabel != null) {
      MessageLabel.text = message;
    }
  }

  protected List<ArticleData> getArticleList() {
    return articleList;
  }

  /// <summary>
  /// A new cell is created for every article, and existing cells are not reused. A null list
  /// creates no cells, but the empty-list label is still updated.
  /// </summary>
  protected override void createCellList() {
    List<ArticleData> articleList = getArticleList();
    if (articleList != null) {
      for (int i = 0; i < articleList.Count; ++i) {
        ArticleData article = articleList[i];

        GameObject cell = createCell();
        if (cell != null) {
          ArticleListCell articleCell = cell.GetComponent<ArticleListCell>();
          if (articleCell != null) {
            articleCell.Initialize(this, article);
          }
        }
      }
    }
    updateNoCellLabel();
  }

  public void SelectCell(ArticleListCell selectCell) {
  }
}
