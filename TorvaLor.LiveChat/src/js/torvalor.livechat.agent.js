// Agent console (AgentChat.aspx): logs the agent in, keeps the waiting list current through
// ChatHandler.ashx's ReloadQueue and QueueHandler.ashx, joins sessions and, for each open one,
// polls its messages, sends, keeps notes, hands it back to the queue, closes it or e-mails it.
(function () {
    var closedMessage = 'The chat session has been closed.';

    function field(id) { return document.getElementById(id); }

    function url(page) { return field('hidChatPageWebPath').value + page; }

    function encode(action, params) {
        var body = 'Action=' + encodeURIComponent(action);
        for (var name in params) body += '&' + encodeURIComponent(name) + '=' + encodeURIComponent(params[name] == null ? '' : params[name]);
        return body;
    }

    function post(action, params, done) {
        var request = new XMLHttpRequest();
        request.open('POST', url('ChatHandler.ashx'));
        request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        request.onload = function () { if (done) done(request.status == 200 && request.responseText ? JSON.parse(request.responseText) : null); };
        request.onerror = function () { if (done) done(null); };
        request.send(encode(action, params));
    }

    function element(tag, className, text) {
        var e = document.createElement(tag);
        if (className) e.className = className;
        if (text != null) e.textContent = text;
        return e;
    }

    function button(text, onclick) {
        var b = element('input');
        b.type = 'button';
        b.value = text;
        b.onclick = onclick;
        return b;
    }

    function init() {
        var agentId = field('hidAgentId').value, portalId = field('hidPortalId').value;
        var queueIds = '', panels = {};

        function showQueue() {
            var request = new XMLHttpRequest();
            request.open('GET', url('QueueHandler.ashx?portalId=' + portalId + '&t=' + new Date().getTime()));
            request.onload = function () {
                var queue = field('divQueue');
                queue.innerHTML = '';
                // QueueHandler writes a script object literal (single quotes, bare names).
                var rows = request.status == 200 ? new Function('return ' + request.responseText)().rows : [];
                if (!rows.length) queue.appendChild(element('p', 'empty', 'Nobody is waiting.'));
                rows.forEach(function (row) {
                    var div = element('div', 'row', row.cell[1] + ' (' + row.cell[2] + ') since ' + row.cell[0] + (row.cell[3] ? ' - ' + row.cell[3] : ''));
                    div.title = 'Join this session';
                    div.onclick = function () { join(row.id); };
                    queue.appendChild(div);
                });
            };
            request.send();
        }

        function reloadQueue() {
            post('ReloadQueue', { AgentId: agentId, SessionIds: queueIds }, function (result) {
                if (result) {
                    if (result.newSessions) showQueue();
                    queueIds = result.sessionIds;
                }
                setTimeout(reloadQueue, result ? 0 : 5000);
            });
        }

        function join(sessionId) {
            post('JoinSession', { SessionId: sessionId, AgentId: agentId }, function (result) {
                if (result && result.success) open(result.session);
                showQueue();
            });
        }

        function open(session) {
            if (panels[session.SessionId]) return;
            var panel = element('div', 'session'), state = { lastMessageId: 0, closed: false };
            panels[session.SessionId] = state;
            var client = session.Client || {};
            panel.appendChild(element('h4', null, (client.FirstName || '') + ' ' + (client.LastName || '') + ' <' + (client.Email || '') + '>'));
            panel.appendChild(element('p', 'question', (session.CategoryName ? session.CategoryName + ': ' : '') + (session.Question || '')));
            var transcript = element('div', 'transcript');
            panel.appendChild(transcript);
            var input = element('div', 'input'), message = element('textarea');
            message.rows = 2;
            input.appendChild(message);
            function send() {
                if (!message.value || state.closed) return;
                post('PostMessage', { PortalId: portalId, SessionId: session.SessionId, AgentId: agentId, MessageBody: message.value });
                message.value = '';
            }
            message.onkeydown = function (e) { if (e.keyCode == 13 && !e.shiftKey) { send(); return false; } };
            input.appendChild(button('Send', send));
            panel.appendChild(input);
            var notes = element('div', 'notes'), notesText = element('textarea');
            notesText.rows = 2;
            notesText.value = session.Notes || '';
            notes.appendChild(element('div', null, 'Notes'));
            notes.appendChild(notesText);
            notes.appendChild(button('Save notes', function () { post('UpdateSession', { SessionId: session.SessionId, Notes: notesText.value }); }));
            panel.appendChild(notes);
            var actions = element('div', 'actions'), email = element('input');
            email.type = 'text';
            email.placeholder = 'e-mail address';
            actions.appendChild(button('Back to queue', function () {
                post('ReassignSession', { SessionId: session.SessionId }, function () { remove(); showQueue(); });
            }));
            actions.appendChild(button('Close', function () { post('CloseSession', { SessionId: session.SessionId }); }));
            actions.appendChild(email);
            actions.appendChild(button('E-mail transcript', function () {
                post('EmailSession', { SessionId: session.SessionId, Email: email.value }, function (result) {
                    alert(result && result.success ? 'The transcript was sent.' : 'The transcript was not sent: ' + (result ? result.result : ''));
                });
            }));
            panel.appendChild(actions);
            field('divSessions').appendChild(panel);

            function remove() {
                state.closed = true;
                if (panel.parentNode) panel.parentNode.removeChild(panel);
                delete panels[session.SessionId];
            }

            function poll() {
                if (state.closed) return;
                post('GetSessionState', { PortalId: portalId, SessionId: session.SessionId, MessageId: state.lastMessageId }, function (result) {
                    if (state.closed) return;
                    if (result) {
                        result.Messages.forEach(function (m) {
                            var div = element('div', 'message' + (m.ClientId != null ? ' self' : m.AgentId == null ? ' system' : ''));
                            if (m.Name) div.appendChild(element('span', 'name', m.Name + ': '));
                            var body = element('span', 'body');
                            body.innerHTML = m.Body;
                            div.appendChild(body);
                            transcript.appendChild(div);
                            if (m.Body == closedMessage) { state.closed = true; input.style.display = 'none'; }
                        });
                        transcript.scrollTop = transcript.scrollHeight;
                        state.lastMessageId = result.LastMessageId;
                    }
                    setTimeout(poll, result && result.Messages.length ? 0 : 1500);
                });
            }
            poll();
        }

        post('LoginAgent', { AgentId: agentId }, function () {
            post('GetOpenSessions', { AgentId: agentId }, function (result) {
                if (result) result.sessionlist.forEach(open);
            });
            showQueue();
            reloadQueue();
        });
        window.addEventListener('pagehide', function () {
            var data = new Blob([encode('LogoutAgent', { AgentId: agentId })], { type: 'application/x-www-form-urlencoded' });
            navigator.sendBeacon(url('ChatHandler.ashx'), data);
        });
    }

    if (document.readyState === 'loading') document.addEventListener('DOMContentLoaded', init); else init();
})();
