// Visitor chat (ClientChat.aspx): starts a session through ChatHandler.ashx from the form and the
// page's hidden fields, polls its messages, sends and closes.
(function () {
    var closedMessage = 'The chat session has been closed.';

    function field(id) { return document.getElementById(id); }

    function post(action, params, done) {
        var body = 'Action=' + encodeURIComponent(action);
        for (var name in params) body += '&' + encodeURIComponent(name) + '=' + encodeURIComponent(params[name] == null ? '' : params[name]);
        var request = new XMLHttpRequest();
        request.open('POST', field('hidChatPageWebPath').value + 'ChatHandler.ashx');
        request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        request.onload = function () { if (done) done(request.status == 200 && request.responseText ? JSON.parse(request.responseText) : null, request.status); };
        request.onerror = function () { if (done) done(null, 0); };
        request.send(body);
    }

    function init() {
        if (!field('divQuestions')) return;
        var portalId = field('hidPortalId').value, sessionId = null, clientId = field('hidClientId').value, lastMessageId = 0, closed = false;
        var transcript = field('divTranscript'), input = field('divInput');
        transcript.style.display = 'none';
        input.style.display = 'none';
        field('txtFirstName').value = field('hidFirstName').value;
        field('txtLastName').value = field('hidLastName').value;
        field('txtEmail').value = field('hidEmail').value;

        function show(message) {
            var div = document.createElement('div');
            div.className = 'message' + (message.ClientId != null ? ' self' : message.AgentId == null ? ' system' : '');
            if (message.Name) {
                var name = document.createElement('span');
                name.className = 'name';
                name.textContent = message.Name + ': ';
                div.appendChild(name);
            }
            var body = document.createElement('span');
            body.className = 'body';
            body.innerHTML = message.Body;
            div.appendChild(body);
            transcript.appendChild(div);
            transcript.scrollTop = transcript.scrollHeight;
            if (message.Body == closedMessage) finish();
        }

        function poll() {
            if (closed) return;
            post('GetSessionState', { PortalId: portalId, SessionId: sessionId, MessageId: lastMessageId }, function (state) {
                if (state) {
                    for (var i = 0; i < state.Messages.length; i++) show(state.Messages[i]);
                    lastMessageId = state.LastMessageId;
                }
                setTimeout(poll, state && state.Messages.length ? 0 : 1500);
            });
        }

        function finish() {
            closed = true;
            input.style.display = 'none';
        }

        field('btnStartChat').onclick = function () {
            var firstName = field('txtFirstName').value, lastName = field('txtLastName').value, email = field('txtEmail').value;
            if (!firstName || !lastName || !email) { alert('Please enter your name and e-mail.'); return; }
            post('CreateSession', {
                PortalId: portalId, UserId: field('hidUserId').value, ClientId: clientId, FirstName: firstName, LastName: lastName,
                Email: email, Ip: field('hidIp').value, CategoryId: field('ddlCategories').value, Question: field('txtQuestion').value,
                UrlReferrer: field('hidUrlReferrer').value
            }, function (result) {
                if (!result || !result.success) { alert('The chat could not be started.'); return; }
                sessionId = result.sessionId;
                clientId = result.clientId;
                field('divQuestions').style.display = 'none';
                transcript.style.display = '';
                input.style.display = '';
                poll();
            });
        };

        function send() {
            var text = field('txtMessage').value;
            if (!text || closed) return;
            field('txtMessage').value = '';
            post('PostMessage', { PortalId: portalId, SessionId: sessionId, ClientId: clientId, MessageBody: text });
        }

        field('btnSend').onclick = send;
        field('txtMessage').onkeydown = function (e) { if (e.keyCode == 13 && !e.shiftKey) { send(); return false; } };
        field('btnClose').onclick = function () { post('CloseSession', { PortalId: portalId, SessionId: sessionId }); };
    }

    if (document.readyState === 'loading') document.addEventListener('DOMContentLoaded', init); else init();
})();
