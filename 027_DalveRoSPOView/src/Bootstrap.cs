/*
 * Registers the view layer's view models, drag sources and menu services with an Autofac
 * ContainerBuilder, so the container can build them and supply their dependencies. Wire must run
 * on the builder before the container is built. Two types go through RegisterSingleton and the
 * rest go through InstallType.
 */
using Autofac;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.View.Browser;
using DalveRo.SPO.View.Docbase;
using DalveRo.SPO.View.Fields;
using DalveRo.SPO.View.Search;
using DalveRo.Kit.Wpf.Controls;

namespace DalveRo.SPO.View
{
    /// <summary>
    /// Static holder for the single registration entry point; it keeps no state of its own.
    /// </summary>
    public static class Bootstrap
    {
        public static void Wire(ContainerBuilder builder, EnvData a)
        {
            // ObjectMenuFactory is given with IObjectMenuFactory as its second type argument, the
            // same pairing that InstallType uses below for the interface-typed entries.
            builder
                .RegisterSingleton<ObjectImages>()
                .RegisterSingleton<ObjectMenuFactory, IObjectMenuFactory>();

            // Where two type arguments are given, the second is the interface the first is
            // installed under; single-argument entries are installed as their own type.
            builder
                .InstallType<ObjectItemDragSource>()
                .InstallType<OutputPageModel>()
                .InstallType<ErrorPageModel>()   // バックステージページ
                .InstallType<PromptPageModel>()
                .InstallType<ObjectItem, IObjectItem>()                     // ブラウザ一覧テーブル ビューモデル
                .InstallType<Docbase.SearchViewModel>()
                .InstallType<ObjectTreeProxy>()                            // ツリービューの遅延ロードを制御する
                .InstallType<ObjectTreeAppBarModel>()                      // ツリー コマンド バー ビューモデル
                .InstallType<ObjectTreeViewModel>()                        // ツリービュービューモデル
                .InstallType<ObjectListTitleBarModel>()                    // リスト ヘッダー コマンド バー ビューモデル
                .InstallType<ObjectListAppBarModel>()                      // リスト コマンド (Search) バー ビューモデル
                .InstallType<ObjectViewMenu>()                             // リストビューコマンド バー ビューモデル
                .InstallType<ObjectListTitleBarModel>()                    // リスト ヘッダー コマンド バー ビューモデル
                .InstallType<ObjectListViewModel>()                        // リストビュービューモデル
                .InstallType<DocbaseViewModel, IDocbaseViewModel>()
                .InstallType<BrowserViewModel, IBrowserViewModel>()        // ファイル オープン／保存
                // 検索結果関連
                .InstallType<ResultItemDragSource>()
                .InstallType<ResultsViewModel, IResultsViewModel>()
                // カラム定義関連
                .InstallType<SelectFieldsViewModel>();                   // カラム抽出ビュー
        }
    }
}
