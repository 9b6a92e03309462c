// The connector's screens: configuration, packages (quotes), a package's details with its Pages
// and Blocks trees, and the logs. They call the plugin through JSON-RPC on rpc.axd and the
// actions of ConnectorController.
window.selvonex = (function ($) {
    var labels = {};
    var root = '/';
    var lastId = 0;
    var ready = $.Deferred().resolve().promise();
    var state = { projectId: 0, userName: '', configuration: null, quote: null, panes: [] };
    var statuses = { 0: 'Open', 1: 'In Progress', 2: 'Finished', 3: 'Cancelled', 100: 'Started', 101: 'Completed', 102: 'Cancelled', 103: 'Closed' };
    var publishSettings = [
        ['DoNotPublish', 'KeepPagesAndBlocksAsDraft'],
        ['PublishPagesAndBlocks', 'PublishBothPagesAndBlocks'],
        ['PublishOnlyBlocks', 'KeepPagesAsDraftAndPublishBlocks'],
        ['PublishOnlyChildBlocks', 'PublishOnlyChildBlocks']
    ];
    var expandable = { 1: true, 2: true, 6: true };

    function label(key) {
        return labels[key] !== undefined ? $.trim(labels[key]) : key;
    }

    function rpc(method, params) {
        return $.ajax({
            url: root + 'rpc.axd', type: 'POST', dataType: 'json', contentType: 'application/json; charset=utf-8',
            data: JSON.stringify({ id: ++lastId, method: method, params: params || [] })
        }).then(function (answer) {
            return answer.error ? $.Deferred().reject(answer.error.message) : answer.result;
        }, function (xhr) {
            return $.Deferred().reject(xhr.status + ' ' + xhr.statusText);
        });
    }

    function action(name, data, type) {
        return $.ajax({ url: root + 'Connector/' + name, type: type || 'POST', data: data, traditional: true, dataType: 'text' })
            .then(function (body) {
                return body ? JSON.parse(body) : null;
            }, function (xhr) {
                return $.Deferred().reject(xhr.status + ' ' + xhr.statusText);
            });
    }

    function failed(message) {
        showModalMessage('modalMessageError_tpl', message);
    }

    function button(key, handler) {
        return $('<button type="button"/>').text(label(key)).attr('data-action', key).on('click', handler);
    }

    function field(key, input) {
        return $('<p class="selvonex-field"/>').append($('<label/>').text(label(key)), input);
    }

    function list(id, items) {
        var $list = $('<ul/>').attr('id', id);
        $.each(items || [], function (i, item) {
            $list.append($('<li/>').text(item));
        });
        return $list;
    }

    function setLanguage(language) {
        labels = language || {};
    }

    // Loads the configuration; without a valid token there is none, and the screens say so.
    function init() {
        $('#selvonex > [data-label]').each(function () {
            $(this).text(label($(this).attr('data-label')));
        });
        var script = $('script#solvofen_js').attr('src') || '';
        root = script.indexOf('WebResource.axd') >= 0 ? script.substring(0, script.indexOf('WebResource.axd')) : '/';
        ready = rpc('GetConfiguration').then(function (configuration) {
            state.configuration = configuration;
            state.userName = configuration.UserName;
            state.projectId = configuration.Projects && configuration.Projects.length ? configuration.Projects[0].ProjectId : 0;
        }, function () {
            state.configuration = null;
            state.projectId = 0;
            return $.Deferred().resolve();
        });
        return ready;
    }

    function showScreen(name, argument) {
        return ready.then(function () {
            $('.selvonex-screen').hide().empty();
            var $screen = $('#' + name).show();
            screens[name]($screen, argument);
        });
    }

    function showModalMessage(templateId, message) {
        var $content = $('#' + templateId).clone().removeAttr('id').removeClass('selvonex-template').addClass('selvonex-dialog');
        $content.find('[data-label]').each(function () {
            $(this).text(label($(this).attr('data-label')));
        });
        if (message) {
            $content.find('.selvonex-message').text(message);
        }
        $content.append(button('Cancel', function () {
            $('#selvonex-modal').hide().empty();
        }));
        $('#selvonex-modal').empty().append($content).show();
    }

    // Shows the progress of the running exports and imports until none is left.
    function watchProgress() {
        rpc('GetStatuses', [state.projectId]).done(function (statuses) {
            var $progress = $('#selvonex-progress').empty();
            $.each(statuses, function (i, status) {
                $progress.append($('<div/>').text(status.Percentaje + '% ' + status.Message));
            });
            if (statuses.length) {
                setTimeout(watchProgress, 1000);
            } else if (state.quote) {
                $progress.text(label('Status') + ': ' + label('Quote') + ' ' + state.quote.ID);
            }
        }).fail(failed);
    }

    var screens = {
        showConfigurationScreen: function ($screen) {
            var $token = $('<textarea id="selvonex-token" rows="4" cols="60"/>');
            var $endPoint = $('<input id="selvonex-endpoint" type="text" size="60"/>');
            var $setting = $('<select id="selvonex-publish-setting"/>');
            $.each(publishSettings, function (i, setting) {
                $setting.append($('<option/>').val(setting[0]).text(label(setting[1])));
            });
            function show(settings) {
                $token.val(settings && settings.AuthorizationToken || '');
                $endPoint.val(settings && settings.SolvofenServerEndPoint || '');
                $setting.val(publishSettings[settings && settings.PublishSetting || 0][0]);
            }
            $screen.append(
                $('<h2/>').text(label('Settings')),
                field('Token', $token), field('Endpoint', $endPoint), field('PublishSetting', $setting),
                $('<p class="selvonex-buttons"/>').append(
                    button('SaveConfiguration', function () {
                        rpc('SaveConfiguration', [0, $.trim($token.val()), $.trim($endPoint.val())]).then(function () {
                            return action('SaveConnectorSettings', { AuthorizationToken: $.trim($token.val()), SolvofenServerEndPoint: $.trim($endPoint.val()), PublishSetting: $setting.val() });
                        }).then(init).then(function () {
                            $('#selvonex-configuration-state').text(label('SaveConfiguration') + ': ' + state.configuration.Projects[0].ProjectName);
                        }).fail(failed);
                    }),
                    button('Settings', function () {
                        action('GetConnectorSettings', null, 'GET').done(show).fail(failed);
                    }),
                    button('Delete', function () {
                        action('DeleteConnectorSettings', { __RequestVerificationToken: $('#selvonex input[name=__RequestVerificationToken]').val() }).then(init).done(function () {
                            show(null);
                            $('#selvonex-configuration-state').text(label('Delete'));
                        }).fail(failed);
                    }),
                    button('TranslationPackages', function () {
                        showScreen('listQuotesScreen');
                    })),
                $('<p id="selvonex-configuration-state"/>'));
            action('GetConnectorSettings', null, 'GET').done(show).fail(failed);
        },

        listQuotesScreen: function ($screen) {
            if (!state.configuration) {
                showScreen('showConfigurationScreen');
                showModalMessage('modalMessageConfigError_tpl');
                return;
            }
            var $form = $('<div id="selvonex-create-package"/>').hide();
            var $name = $('<input id="selvonex-package-name" type="text"/>');
            var $comments = $('<textarea id="selvonex-package-comments" rows="2" cols="40"/>');
            var $source = $('<select id="selvonex-source-language"/>');
            var $targets = $('<span id="selvonex-target-languages"/>');
            $.each(state.configuration.SourceLanguages, function (i, language) {
                $source.append($('<option/>').val(language.ID).text(language.Name));
                $targets.append($('<label/>').append($('<input type="checkbox"/>').val(language.ID), ' ' + language.Name + ' '));
            });
            $form.append(field('FormPackageName', $name), field('FormComments', $comments), field('FormSourceLanguage', $source),
                field('FormTargetLanguages', $targets),
                button('CreatePackage', function () {
                    var languages = $targets.find(':checked').map(function () { return this.value; }).get();
                    rpc('CreateQuote', [state.projectId, $name.val(), $comments.val(), $source.val(), languages, state.userName])
                        .done(function () { showScreen('listQuotesScreen'); }).fail(failed);
                }));

            var $table = $('<table id="selvonex-packages"/>').append($('<tr/>').append(
                $('<th/>').text(label('PackageName')), $('<th/>').text(label('Status')), $('<th/>').text(label('Languages')),
                $('<th/>').text(label('LastModified')), $('<th/>')));
            $screen.append($('<h2/>').text(label('TranslationPackages')),
                $('<p class="selvonex-buttons"/>').append(
                    button('CreatePackage', function () { $form.toggle(); }),
                    button('ViewConnectorLog', function () { showScreen('logScreen'); }),
                    button('Configure', function () { showScreen('showConfigurationScreen'); })),
                $form, $table);

            rpc('ListQuotes', [state.projectId]).done(function (quotes) {
                if (!quotes.length) {
                    $table.after($('<p class="selvonex-empty"/>').text(label('NoPackages')));
                }
                $.each(quotes, function (i, quote) {
                    $table.append($('<tr/>').attr('data-quote', quote.ID).append(
                        $('<td/>').append($('<a href="#"/>').html(quote.Name).on('click', function () {
                            showScreen('packageDetailsScreen', quote);
                            return false;
                        })),
                        $('<td class="selvonex-status"/>').text(statuses[quote.Status] || quote.Status),
                        $('<td/>').text(quote.SourceLanguage + ' > ' + quote.TargetLanguages.join(', ')),
                        $('<td/>').text(new Date(quote.LastModifiedOn).toLocaleString()),
                        $('<td/>').append(
                            button('PackageDetails', function () { showScreen('packageDetailsScreen', quote); }),
                            button('CloseProject', function () {
                                rpc('CloseQuote', [state.projectId, quote.ID, state.userName]).done(function () { showScreen('listQuotesScreen'); }).fail(failed);
                            }),
                            button('DeletePackage', function () {
                                rpc('DeleteQuote', [state.projectId, quote.ID, state.userName]).done(function () { showScreen('listQuotesScreen'); }).fail(failed);
                            }))));
                });
            }).fail(failed);
        },

        packageDetailsScreen: function ($screen, quote) {
            state.quote = quote;
            var $trees = $('<div id="selvonex-trees"/>');
            var $result = $('<div id="selvonex-result"/>');

            function renderNodes(pane, nodes) {
                var $list = $('<ul/>');
                $.each(nodes || [], function (i, node) {
                    var $item = $('<li/>').attr('data-node', node.ID);
                    var $children = $('<div class="selvonex-children"/>');
                    if (expandable[node.ContentType]) {
                        $item.append($('<a href="#" class="selvonex-expand">+</a>').on('click', function () {
                            if ($children.children().length) {
                                $children.toggle();
                            } else {
                                rpc('GetChildren', [state.projectId, node.ID, quote.SourceLanguageISOCode, pane, quote.ID]).done(function (children) {
                                    node.Children = children || [];
                                    $children.append(renderNodes(pane, node.Children));
                                }).fail(failed);
                            }
                            return false;
                        }));
                    }
                    $item.append($('<input type="checkbox"/>').prop('checked', node.Selected).on('change', function () {
                        node.Selected = this.checked;
                    }), ' ', $('<span class="selvonex-name"/>').html(node.Name));
                    if (node.Status) {
                        $item.append(' ', $('<em class="selvonex-partially"/>').text(node.Status));
                    }
                    $item.append(' ', $('<a href="#" class="selvonex-related"/>').text(label('GetRelatedContent')).on('click', function () {
                        action('GetRelatedContent', { IdContent: node.ID }).done(function (related) {
                            $result.empty().append($('<h3/>').text(label('GetRelatedContent') + ': ' + node.ID), list('selvonex-related-content', related));
                        }).fail(failed);
                        return false;
                    }), $children);
                    $list.append($item);
                });
                return $list;
            }

            function load() {
                rpc('ListPackageFiles', [state.projectId, quote.ID]).then(function (roots) {
                    var panes = $.map(state.configuration.DocumentBrowserPanes, function (pane) {
                        var existing = $.grep(roots, function (r) { return r.ID === pane.ID; })[0];
                        return existing || { ID: pane.ID, Name: pane.Name, ContentType: 2, Children: null };
                    });
                    return $.when.apply($, $.map(panes, function (pane) {
                        return pane.Children ? pane : rpc('GetChildren', [state.projectId, '0', quote.SourceLanguageISOCode, pane.ID, quote.ID]).then(function (children) {
                            pane.Children = children || [];
                            return pane;
                        });
                    })).then(function () {
                        state.panes = panes;
                        $trees.empty();
                        $.each(panes, function (i, pane) {
                            $trees.append($('<div class="selvonex-pane"/>').attr('id', 'selvonex-pane-' + pane.ID).append($('<h3/>').text(pane.Name), renderNodes(pane.ID, pane.Children)));
                        });
                    });
                }).fail(failed);
            }

            $screen.append($('<h2/>').text(label('PackageDetails') + ': ').append($('<span/>').html(quote.Name)),
                $('<p/>').text(label('Status') + ': ' + (statuses[quote.Status] || quote.Status) + ', ' + label('Languages') + ': ' + quote.SourceLanguage + ' > ' + quote.TargetLanguages.join(', ')),
                $('<p class="selvonex-buttons"/>').append(
                    button('UpdatePackage', function () {
                        rpc('ModifyPackageFiles', [state.projectId, quote.ID, state.userName, state.panes]).done(load).fail(failed);
                    }),
                    button('RequestAQuote', function () {
                        rpc('SendQuoteToGpms', [state.projectId, quote.ID, state.userName, false]).done(watchProgress).fail(failed);
                    }),
                    button('ImportTranslations', function () {
                        rpc('Import', [state.projectId, quote.ID, state.userName]).done(watchProgress).fail(failed);
                    }),
                    button('Publish', function () {
                        rpc('GetContentList', [state.projectId, quote.ID]).then(function (contents) {
                            return action('PublishContent', { contentIds: $.map(contents, function (c) { return c.ID; }) });
                        }).done(function (published) {
                            $result.empty().append($('<h3/>').text(label('Publish')), list('selvonex-published', published));
                        }).fail(failed);
                    }),
                    button('GetRelatedContentList', function () {
                        rpc('GetContentList', [state.projectId, quote.ID]).done(function (contents) {
                            $result.empty().append($('<h3/>').text(label('GetRelatedContentList')), list('selvonex-content-list', $.map(contents, function (c) {
                                return c.ID + ' ' + c.Name + ' (' + c.ContentType + '): ' + $.map(c.Versions, function (v) { return v.Language + ' ' + v.Status; }).join(', ');
                            })));
                        }).fail(failed);
                    }),
                    button('BackToDashboard', function () { showScreen('listQuotesScreen'); })),
                $trees, $result);
            load();
        },

        logScreen: function ($screen) {
            var $entries = $('<div id="selvonex-log"/>');
            function show(title, entries) {
                $entries.empty().append($('<h3/>').text(label(title)), list('selvonex-log-entries', entries));
            }
            $screen.append($('<h2/>').text(label('ViewConnectorLog')),
                $('<p class="selvonex-buttons"/>').append(
                    button('FullLog', function () {
                        action('GetLogEntries', {}).done(function (entries) { show('FullLog', entries); }).fail(failed);
                    }),
                    button('LastDaysLog', function () {
                        action('GetLogEntries', { daysBack: 2 }).done(function (entries) { show('LastDaysLog', entries); }).fail(failed);
                    }),
                    button('GetLog', function () {
                        rpc('ListLogs', [state.projectId]).done(function (entries) {
                            show('GetLog', $.map(entries, function (e) { return new Date(e.TimeStamp).toLocaleString() + ' -- ' + e.Message; }));
                        }).fail(failed);
                    }),
                    button('BackToDashboard', function () { showScreen('listQuotesScreen'); })),
                $entries);
        }
    };

    return { init: init, setLanguage: setLanguage, showScreen: showScreen, showModalMessage: showModalMessage };
})(jQuery);
